/*
 * Runs the screen that chooses between Challenge and Training: two buttons rotate in, and a yellow
 * border moves between them with the vertical axis, mouse or buttons. Input is read only when
 * Network.isClient is false. Each change is sent as an RPC to RPCMode.All, so every peer updates
 * the highlight and loads the same next scene. Start creates networkview and records the border
 * color, so it must run before Update sends anything.
 */
using UnityEngine;

public class ChooseType : MonoBehaviour {
	
	/// <summary>
	/// Label keys for Globals.T, in the same order as buttons.
	/// </summary>
	private string[] buttonNames = new string[] { "Challenge", "Training"};
	
	private NetworkView networkview;
	private float startTime;
	
	public AudioClip click;
	
	public GameObject cursor;
	
	public GameObject[] buttons;
	
	public GameObject LeftGUI; // just a parent game object for scaling purposes
	public Camera GUICamera;
	
	public GameObject shadow2;
	
	public GameObject fader;
	
	public GameObject[] characters;
	
	Color originalColor;
	
	float lastVertical;
	
	Color highlightColor = Color.yellow;
	
	int selectedButton = 0;
	int lastSelected = 0;
	
	/// <summary>
	/// Time of the last vertical move; together with lastVertical it throttles navigation to one
	/// step per 0.3 s.
	/// </summary>
	float lastChangeTime = 0;

	/// <summary>
	/// Up and Down wrap over this count, so it must equal the number of buttons.
	/// </summary>
	int NumberOfButtons = 2;

	private string PREVIOUS_SCREEN = "ChooseCharacter";
	
	private void SetText(GameObject go, string s) {
		go.GetComponent<TextMesh> ().text = s;
		textshadow ts = go.GetComponent<textshadow> ();
		if (ts != null) {
			ts.SetShadowText (s);
			ts.TransformShadows();
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		Globals.Setup ();

		if (Network.isClient) {
			fader.SetActive(true);
		}
		
		for (int i=0; i<buttons.Length; i++) {
			buttons[i].transform.eulerAngles = new Vector3(0,90,0);
		}
		
		Globals.ResetOrientation();

		startTime = Time.time;
		
		Globals.LoadLanguage();
		for (int i=0; i<buttons.Length; i++) {
			SetText (Globals.GetChild(buttons[i], "Text"), Globals.T(buttonNames[i]));			
			Globals.ResizeText (Globals.GetChild(buttons[i], "Text").GetComponent<TextMesh> (), 7);
		}
		
		int YOUR_CHARACTER = MainGame.YOUR_CAR;
		int YOUR_CHARACTER2 = MainGame.YOUR_CAR2;
		Debug.Log ("yourAnimal=" + YOUR_CHARACTER);
		// Only indices 0-5 are checked, so characters needs six entries. Chosen characters stand
		// at y = -0.73, with player 2 mirrored in x and turned PI radians.
		for (int i=0; i<6; i++) {
			// don't disable your own character
			if (i!=YOUR_CHARACTER && i!=YOUR_CHARACTER2) {
				characters[i].SetActive(false);
			} else {
				characters[i].SetActive(true);
				Vector3 pos = characters[i].transform.localPosition;
				pos.y = -0.73f;
				if (i==YOUR_CHARACTER2) {
					pos.x = -pos.x;
				}
				characters[i].transform.localPosition = pos;
				if (i==YOUR_CHARACTER2) {
					// point player 2 animal in the other direction
					characters[i].transform.RotateAroundLocal(Vector3.up, Mathf.PI);
				}
			}
		}
		
		originalColor = Globals.GetChild(buttons[0], "Border").GetComponent<Renderer>().material.color;
		Globals.GetChild(buttons[selectedButton], "Border").GetComponent<Renderer>().material.color = highlightColor;
		
		// A YOUR_CAR2 of -1 means no second player, so the second shadow is hidden.
		if (YOUR_CHARACTER2 == -1) {
			shadow2.SetActive(false);
		}		
		
		// Every RPC sent in Update goes through this object.
		networkview = new NetworkView (this);
		
		Globals.initServer ();

		AlignGUI (GUICamera, LeftGUI, null);

		if (Globals.multiplayer) {
			// turn off the "back" button until we fix the bug
			GameObject go = GameObject.Find("backButton");
			if (go!=null) {
				go.SetActive(false);
			}
		}

		if (!MainGame.isClient) {
			Globals.GetChild(cursor, "cursor").GetComponent<Renderer>().enabled = false;			
		}

		Network.sendRate = 25;
	}
	
	/// <summary>
	/// Pins LeftGUI to the left edge of the view at x = -orthographicSize times the viewport
	/// aspect, and RightGUI to the matching right edge. For example, size 5 at 1280x720 gives
	/// ±8.89.
	/// </summary>
	public static void AlignGUI(Camera cam1, GameObject LeftGUI, GameObject RightGUI) {
		Vector3 origLeftPos = LeftGUI.transform.localPosition;
		Vector3 origRightPos = Vector3.zero;
		if (RightGUI != null) {
			origRightPos = RightGUI.transform.localPosition;
		}

		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		if (cam1 != null) {
			screenWidth = Screen.width*cam1.rect.width;
			screenHeight = Screen.height*cam1.rect.height;
		} else {
			Debug.Log ("CAM1=" + cam1);
		}
		
		float gameHeight = cam1.orthographicSize; // since screenHeight=gameHeight*2
		
		if (LeftGUI != null) {
			LeftGUI.transform.localPosition = new Vector3(-gameHeight*screenWidth/screenHeight, origLeftPos.y, origLeftPos.z);
		}
		
		if (RightGUI != null) {
			RightGUI.transform.localPosition = new Vector3(gameHeight*screenWidth/screenHeight, origRightPos.y, origRightPos.z);
		}
	}
	
	/// <summary>
	/// RPC target run on every peer: restores the previous border to originalColor, highlights N
	/// and plays the click.
	/// </summary>
	public void SelectButton(int N) {
		selectedButton = N;
		Globals.GetChild(buttons[lastSelected], "Border").GetComponent<Renderer>().material.color = originalColor;
		Globals.GetChild(buttons[selectedButton], "Border").GetComponent<Renderer>().material.color = highlightColor;
		lastSelected = selectedButton;
		GetComponent<AudioSource>().PlayOneShot(click);
	}
	
	/// <summary>
	/// A lost server connection returns this peer to the title screen.
	/// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection info) {
		if (Network.isServer) {
			Debug.Log("Local server connection disconnected");
		}
		Transitions.GotoLevel ("TitleScreen");
	}
	
	void OnGUI() {
		
		
		if (Globals.debugMode) {
			GUILayout.Label ("sendRate=" + Network.sendRate);
		}
	}
	
	/// <summary>
	/// Up and Down wrap over the two buttons: Up from 0 gives 1, and Down from 1 gives 0.
	/// </summary>
	void Up() {
		selectedButton--; if (selectedButton < 0) { selectedButton = NumberOfButtons-1; }
		networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTime = Time.time;
	}
	void Down() {
		selectedButton++; if (selectedButton >= NumberOfButtons) { selectedButton = 0; }
		networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTime = Time.time;
	}

	void Update () {

		AlignGUI (GUICamera, LeftGUI, null);
		
		if (!MainGame.isClient) {
			// mouse updates only on server
			Vector3 c = GUICamera.ScreenToWorldPoint (Input.mousePosition);
			c = new Vector3 (c.x, c.y, -9);	// move in front of camera
			cursor.transform.position = c;
		}
		
		float vertical = Input.GetAxis ("Vertical");
		
		if (!Network.isClient) {
			// An axis easing back toward zero clears the timer, so the next push moves at once.
			if (vertical>0 && vertical<lastVertical) {
				// pressed up more than once
				lastChangeTime = 0;
			}
			if (vertical<0 && vertical>lastVertical) {
				// pressed down more than once
				lastChangeTime = 0;
			}
			
			// Moves only while the axis is beyond 0.1 and still rising, at most once per 0.3 s; a
			// steadily held axis does not repeat.
			if (Time.time-lastChangeTime>0.3f) {
				float DEADZONE = 0.1f;
				if (vertical > DEADZONE && vertical>lastVertical) {
					Up();
				} else if (vertical < -DEADZONE && vertical<lastVertical) {
					Down();
				}
			}
		}
		
		// have buttons rotate in
		float DELAY = 0.15f;
		float SPEED = 120.0f;
		for (int i=0; i<buttons.Length; i++) {
			// Button i starts turning 0.15*i s after startTime and sweeps 90 degrees at 120 per
			// second, reaching 0 after 0.75 s.
			float angle = -Mathf.Max(0,Mathf.Min(90,90-(Time.time-DELAY*i-startTime)*SPEED));
			buttons[i].transform.eulerAngles = new Vector3(0,angle,0);
			
			textshadow ts = buttons[i].GetComponent<textshadow>();
			if (ts != null) {
				ts.TransformShadows();
			}
		}

		// Everything below reads input on the non-client peer only; clients just receive the RPCs.
		if (Network.isClient) {
			return;
		}
		
		// Networked players go to the title screen; others return to ChooseCharacter.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			if (MainGame.isClient || MainGame.isHost) {
				Transitions.GotoLevel("TitleScreen");
			} else {
				Transitions.GotoLevel (PREVIOUS_SCREEN);
			}
		}
		
		// A mouse press highlights the button whose child was hit, and the release launches it.
		// The back button is hit-tested through the GUI camera and leaves on release.
		if (Input.GetButtonDown ("Click")) {
			// mouse down
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				string goName = string.Empty;
				if (go.transform.parent != null) {
					goName = go.transform.parent.gameObject.name;
				}
				// select button
				if (goName == "Button1" || goName == "Button2" || goName == "Button3" || goName == "Button4"
				    || goName == "Button5" || goName == "Button6" || goName == "Button7" || goName == "Button8"
				    || goName == "Button9") {
					for (int i=0; i<buttons.Length; i++) {
						if (buttons[i].name == goName) {
							networkview.RPC ("SelectButton", RPCMode.All, i);
						}
					}			
				}
			}
			
			
			Ray ray2 = GUICamera.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast(ray2, out hit)) {
				GameObject go = hit.collider.gameObject;
				if (go.name == "backButton") {
					GetComponent<AudioSource>().PlayOneShot(click);
					go.GetComponent<CustomButton1> ().ClickDown();
				}
			}
		}
		
		if (Input.GetButtonUp ("Click")) {
			// mouse up
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				string goName = string.Empty;
				if (go.transform.parent != null) {
					goName = go.transform.parent.gameObject.name;
				}
				// select button
				SelectedButton(goName);
			}
			
			Ray ray2 = GUICamera.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast(ray2, out hit)) {
				GameObject go = hit.collider.gameObject;
				if (go.name == "backButton") {
					go.GetComponent<CustomButton1> ().ClickUp();
					Transitions.GotoLevel (PREVIOUS_SCREEN);
					return;
				}
			}
		}
		
		if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Jump")) {
			networkview.RPC("ButtonPressedDown", RPCMode.All, selectedButton);
		}
		// Launches the highlighted button by its GameObject name, so those names must match
		// SelectedButton's cases.
		if (Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {
			networkview.RPC("ButtonPressedUp", RPCMode.All, selectedButton);
			
			SelectedButton (buttons[selectedButton].name);
		}
		
		lastVertical = vertical;
	}
	
	public void ButtonPressedDown(int N) {
		GetComponent<AudioSource>().PlayOneShot(click);
		buttons[N].GetComponent<CustomButton2> ().ClickDown();
	}
	public void ButtonPressedUp(int N) {
		buttons[N].GetComponent<CustomButton2> ().ClickUp();
	}
	
	/// <summary>
	/// Button1 sets Challenge mode and loads Challenge with cup 1. Button2 sets Training and opens
	/// ChooseRace with cup 2, so LoadLevel sets mapSet to {7, 9, 13} first. restartScreen is set to
	/// ChooseType or ChooseRace respectively.
	/// </summary>
	private void SelectedButton(string goName) {
		// select button
		if (goName == "Button1") {
			Transitions.gameType = Transitions.GAMETYPE.CHALLENGE;
			Globals.restartScreen = "ChooseType";
			networkview.RPC ("LoadLevel", RPCMode.All, "Challenge", 1);		
			return;
		} 
		if (goName == "Button2") {
			Transitions.gameType = Transitions.GAMETYPE.TRAINING;
			Globals.restartScreen = "ChooseRace";
			networkview.RPC ("LoadLevel", RPCMode.All, "ChooseRace", 2);		
			return;
		} 
	}
	
	/// <summary>
	/// Runs on every peer: stores the cup, sets mapSet for cups 2-5 and leaves it unchanged
	/// otherwise, then loads levelname.
	/// </summary>
	public void LoadLevel(string levelname, int cup) {
		Globals.cup = cup;
		if (cup == 2) {
			Globals.mapSet = new int[] { 7, 9, 13 };
		}
		if (cup == 3) {
			Globals.mapSet = new int[] { 6, 8, 10 };
		}
		if (cup == 4) {
			Globals.mapSet = new int[] { 15, 11, 17 };
		}
		if (cup == 5) {
			Globals.mapSet = new int[] { 12, 14, 18 };
		}
		
		Transitions.GotoLevel (levelname);
	}
}
