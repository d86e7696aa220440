/*
 * A clickable box that swaps between two materials to show its checked state.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour {

	public Camera guiCamera;
	public bool isChecked = false;

	public Material matYes;
	public Material matNo;

	public AudioClip click;

	// Use this for initialization
	void Start () {
		// Applies the Inspector value of isChecked at startup.
		UpdateState();
	}
	
	public void SetState(bool s) {
		isChecked = s;
		UpdateState();
	}
	
	void UpdateState() {
		if (isChecked) {
			GetComponent<Renderer>().material = matYes;
		}
		if (!isChecked) {
			GetComponent<Renderer>().material = matNo;
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Click")) {
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				// Only a hit on an object with this object's name toggles it and plays the click,
				// but any hit refreshes the material.
				if (go.name == name) {
					TitleScreen.instance.PlayClick();
					isChecked = !isChecked;
				}
				UpdateState();
			}
		}
	}
}
