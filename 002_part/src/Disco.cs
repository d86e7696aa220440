/*
 * Aligns the left GUI to the GUI camera at start and handles the back button by raycasting from
 * that camera. A press on an object named "backButton" plays the click sound and shrinks it
 * through its CustomButton1, and a release over it restores the button and loads the Movies level.
 */
using UnityEngine;
using UnityEngine.UI;

public class Disco : MonoBehaviour {

	public Camera GUICamera;
	public GameObject leftGUI, backButton;
	public AudioClip click;
	// Use this for initialization
	void Start () {
		MainGame.AlignGUI(GUICamera,leftGUI,null,GUICamera.orthographicSize);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Click")) {
			Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject o = hit.collider.gameObject;
				if(o.name == "backButton") {
					GetComponent<AudioSource>().PlayOneShot(click);
					// The hit object must carry a CustomButton1 for this call.
					o.GetComponent<CustomButton1>().ClickDown();
				}
			}
		}
		
		if (Input.GetButtonUp("Click")) {
			Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject o = hit.collider.gameObject;
				if(o.name == "backButton") {
					o.GetComponent<CustomButton1>().ClickUp();
					Application.LoadLevel("Movies");
					// Returning right after the load request skips any further work this frame.
					return;
				}
			}
		}
	}
	
	public void showBackButton() {
		// Only activates the button; clicks on it are handled in Update.
		backButton.SetActive(true);		
	}
}
