/*
 * Runs the challenge intro screen: Start stops the music, sets up networking and the language, and
 * fills in the translated intro text. Update handles the back input, mouse clicks on the Begin
 * button found by raycasts, and the Fire2 or Jump buttons, which tell other network peers to press
 * and release the selected button before acting on it locally. Begin resets the race index and
 * moves to the Intros scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Challenge : MonoBehaviour {

	public Camera GUICamera;
	public GameObject[] buttons;

	public TextMesh beginText; 

	public UnityEngine.UI.Text mainText;

	public AudioClip click;

	/// <summary>
	/// Stays at its initial 0 within this class, so the button path always acts on buttons[0].
	/// </summary>
	int selectedButton = 0;
	NetworkView networkview;

	// Use this for initialization
	void Start () {
		StartMusic.StopMusic();
		networkview = new NetworkView(this);
		Globals.initServer();

		Globals.LoadLanguage();

		beginText.text = Globals.T("Begin...");

		mainText.text = Globals.T("This is the ultimate Wild Animal Challenge which will separate the ferocious beasts from the dainty lady bugs.") + "\n\n" 
			+ Globals.T("Complete all 8 challenges to achieve your ranking in Wild Animal Society.") + "\n\n" 
				+ Globals.T("Only the ultimate champion will be crowned King of the Beasts and rule over the Wild Animal Kingdom!") + "\n\n" 
				+ Globals.T("But beware - King Croc will stop at nothing to stop you!");
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			Transitions.GotoLevel(Globals.restartScreen);
		}

		if (Input.GetButtonDown("Click")) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				string name = string.Empty;
				// The hit collider belongs to a child of the button object, so the name checked is
				// the parent's; a hit on an object with no parent matches nothing.
				if (go.transform.parent != null) {
					name = go.transform.parent.gameObject.name;
				}
				if (name == "BeginButton") {
					GetComponent<AudioSource>().PlayOneShot(click);
				}
				
			}
		}

		// Begin runs on release over the button, while the press only plays the click sound.
		if (Input.GetButtonUp("Click")) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				string name = string.Empty;
				if (go.transform.parent != null) {
					name = go.transform.parent.gameObject.name;
				}
				if (name == "BeginButton") {
					Begin();
				}
				
			}
		}


		if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Jump")) {
			// RPCMode.Others sends the press to the other peers, not to this instance.
			networkview.RPC("ButtonPressedDown", RPCMode.Others, selectedButton);
		}
		if (Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {
			networkview.RPC("ButtonPressedUp", RPCMode.Others, selectedButton);
			SelectedButton(buttons[selectedButton].name);
		}
	}

	void SelectedButton(string selected) {
		if (selected == "BeginButton")
			Begin();
	}

	public void ButtonPressedDown(int N) {
		Debug.Log("CLICK");
		GetComponent<AudioSource>().PlayOneShot(click);
		buttons[N].GetComponent<CustomButton2>().ClickDown();
	}
	
	public void ButtonPressedUp(int N) {
		buttons[N].GetComponent<CustomButton2>().ClickUp();
	}
	
	void Begin() {
		Globals.currentRace = 0;
		Transitions.GotoLevel("Intros");
	}

	public void StartButton() { Begin(); }
}
