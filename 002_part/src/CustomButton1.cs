using UnityEngine;

/// <summary>
/// Shrinks this object to 93% while the "Click" button, pressed over it, is held, matched by
/// collider name against this object's name.
/// </summary>
public class CustomButton1 : MonoBehaviour {

	public Camera guiCamera;
	bool scoresWindowOpen = true;
	float scale;
	// Use this for initialization
	void Start () {
		// The X scale is stored and later applied to all axes, so the button is assumed uniformly
		// scaled.
		scale = transform.localScale.x;
	}
	
	public void ClickDown() {
		transform.localScale = Vector3.one * scale * 0.93f;
	}
	
	public void ClickUp() {
		transform.localScale = Vector3.one * scale ;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Click")) {
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject o = hit.collider.gameObject;
				if(o.name == name) {
					ClickDown();
				}
			}
		}

		if (Input.GetButtonUp("Click")) {
			// A release anywhere ends the press, also one moved off the button.
			ClickUp();
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject o = hit.collider.gameObject;
				if(o.name == name) {
					ClickUp();
				}
			}
		}			
	}
}
