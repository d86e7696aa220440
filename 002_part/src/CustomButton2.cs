/*
 * Shrinks this object to 97% while the "Click" button is held down over a collider whose parent
 * has the same name as this object, and restores the saved x-scale when the button is released
 * over such a collider.
 */
using UnityEngine;

public class CustomButton2 : MonoBehaviour {
	public Camera guiCamera;
	private float scale;
	
	// Use this for initialization
	void Start () {
		scale = transform.localScale.x;
	}
	
	public void ClickDown() {
		transform.localScale = Vector3.one * scale * 0.97f;
	}
	
	public void ClickUp() {
		transform.localScale = Vector3.one * scale;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Click")) {
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				// Assumes the hit collider has a parent; the match is made on the parent's name,
				// not the collider's own.
				GameObject o = hit.collider.gameObject.transform.parent.gameObject;
				if(o.name == name) {
					ClickDown();
				}
			}
		}
		
		if (Input.GetButtonUp("Click")) {
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject o = hit.collider.gameObject.transform.parent.gameObject;
				if(o.name == name) {
					ClickUp();
				}
			}
		}
	}
}
