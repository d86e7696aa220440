/*
 * Runs the training-event selection screen: eight labelled buttons in two columns of four rotate
 * in, and the player moves a yellow border between them with the axes, mouse or buttons, then
 * confirms to load an event. Navigation and confirm input are read only when Network.isClient is
 * false. Each change goes out through Networkview as an RPC to RPCMode.All (SelectButton,
 * ButtonPressedDown/Up, LoadLevel), so every peer, the sender included, shows the same highlight
 * and loads the same level. Start must run before Update, since it creates Networkview, records
 * the border color and places the characters.
 */
using UnityEngine;
using System.Linq;

public class ChooseRace : MonoBehaviour {
	
	/// <summary>
	/// Gets or sets the networkview.
	/// </summary>
	/// <value>The networkview.</value>
	public NetworkView Networkview {
		get { return networkview; }
		set { networkview = value; }
	}
	
	/// <summary>
	/// Label keys passed through Globals.T; entry i becomes the text of buttons[i], so there must
	/// be at least as many entries as buttons.
	/// </summary>
	private string[] buttonNames = new string[] { "Skiing", "Hurdles", "Darts", "Diving",
		"Tennis", "Trampolining", "Pole Vault", "Gymnastics"};
	
	private NetworkView networkview;
	private float startTime;
	
	public AudioClip click;

	public GameObject cursor;

	public GameObject[] buttons;

	public GameObject LeftGUI; // just a parent game object for scaling purposes
	public Camera GUICamera;

	public GameObject shadow2;

	public GameObject fader;

	int column = 0;

	public GameObject[] characters;

	Color originalColor;
	
	/// <summary>
	/// Previous frame's axis values; Update acts only while an axis is moving further from zero
	/// than it was last frame.
	/// </summary>
	float lastVertical, lastHoriz;
	
	Color highlightColor = Color.yellow;
	
	int selectedButton = 0;
	int lastSelected = 0;
	
	/// <summary>
	/// Vertical and horizontal moves are throttled separately, each to one step per 0.3 s.
	/// </summary>
	float lastChangeTime = 0;
	float lastChangeTimeH = 0;

	private string PREVIOUS_SCREEN = "ChooseType";

	/// <summary>
	/// The buttons form a grid indexed column*4 + row, so 0-3 are the first column and 4-7 the
	/// second.
	/// </summary>
	int NumberOfButtons = 8;
	int buttonsInColumn = 4;
	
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

		Globals.currentRace = 0;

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
			Globals.ResizeText (Globals.GetChild(buttons[i], "Text").GetComponent<TextMesh> (), 5.5f);
		}
		
		int YOUR_CHARACTER = MainGame.YOUR_CAR;
		int YOUR_CHARACTER2 = MainGame.YOUR_CAR2;
		Debug.Log ("yourAnimal=" + YOUR_CHARACTER);
		// Only indices 0-5 are checked, so characters needs six entries. Chosen characters stand
		// at y = -0.73, with player 2 mirrored in x and turned PI radians about local up. All
		// others are hidden.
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
		
		// Button 0's border color is later restored onto whichever button loses the highlight.
		originalColor = Globals.GetChild(buttons[0], "Border").GetComponent<Renderer>().material.color;
		Globals.GetChild(buttons[selectedButton], "Border").GetComponent<Renderer>().material.color = highlightColor;
		
		if (YOUR_CHARACTER2 == -1) {
			shadow2.SetActive(false);
		}		
		
		// Up, Down, Left, Right and the click handlers all send RPCs through this, so it must
		// exist first.
		Networkview = new NetworkView (this);
		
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
	/// Pins LeftGUI to the left edge and RightGUI to the right edge of an orthographic view,
	/// keeping y and z. Half the width is orthographicSize times the viewport aspect. For example,
	/// size 5 on a full 1920x1080 viewport gives 5*1920/1080 ≈ 8.89, so LeftGUI goes to x = -8.89.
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
	/// RPC target run on every peer: restores lastSelected's border, highlights N and plays the
	/// click. N must index buttons.
	/// </summary>
	public void SelectButton(int N) {
		selectedButton = N;
		Globals.GetChild(buttons[lastSelected], "Border").GetComponent<Renderer>().material.color = originalColor;
		Globals.GetChild(buttons[selectedButton], "Border").GetComponent<Renderer>().material.color = highlightColor;
		lastSelected = selectedButton;
		GetComponent<AudioSource>().PlayOneShot(click);
	}
	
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
	/// Wraps within the column. From 4, (4+3)%4 = 3, plus 4 gives 7. Down from 7 gives (7+1)%4 + 4
	/// = 4.
	/// </summary>
	void Up() {
		int column = selectedButton / buttonsInColumn;
		selectedButton = (selectedButton+buttonsInColumn-1) % buttonsInColumn + column*buttonsInColumn;

		Networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTime = Time.time;
	}
	void Down() {
		int column = selectedButton / buttonsInColumn;
		selectedButton = (selectedButton+1) % buttonsInColumn + column*buttonsInColumn;

		Networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTime = Time.time;
	}
	
	/// <summary>
	/// Left and Right both add 4 modulo 8, jumping to the same row in the other column, so 5
	/// becomes 1 and 1 becomes 5.
	/// </summary>
	void Left() {
		selectedButton = (selectedButton + buttonsInColumn) % NumberOfButtons;

		Networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTimeH = Time.time;
	}
	void Right() {
		selectedButton = (selectedButton + buttonsInColumn) % NumberOfButtons;

		Networkview.RPC ("SelectButton", RPCMode.All, selectedButton);
		lastChangeTimeH = Time.time;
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
		float horiz = Input.GetAxis ("Horizontal");
		
		// An axis easing back toward zero clears its timer, so the next push acts at once.
		if (!Network.isClient) {
			if (vertical>0 && vertical<lastVertical) {
				// pressed up more than once
				lastChangeTime = 0;
			}
			if (vertical<0 && vertical>lastVertical) {
				// pressed down more than once
				lastChangeTime = 0;
			}
			
			if (horiz > 0 && horiz < lastHoriz) {
				// pressed right more than once
				lastChangeTimeH = 0;
			}
			if (horiz < 0 && horiz > lastHoriz) {
				// pressed left more than once
				lastChangeTimeH = 0;
			}

			// A step needs 0.3 s since the last one, a value past 0.1 and a value still growing,
			// so a steadily held axis does not repeat. Positive horizontal calls Left and negative
			// calls Right.
			if (Time.time-lastChangeTime>0.3f) {
				float DEADZONE = 0.1f;
				if (vertical > DEADZONE && vertical>lastVertical) {
					Up();
				} else if (vertical < -DEADZONE && vertical<lastVertical) {
					Down();
				}
			}
			if (Time.time-lastChangeTimeH>0.3f) {
				float DEADZONE = 0.1f;
				if (horiz > DEADZONE && horiz>lastHoriz) {
					Left();
				} else if (horiz < -DEADZONE && horiz<lastHoriz) {
					Right();
				}
			}
		}

		// have buttons rotate in
		float DELAY = 0.15f;
		float SPEED = 120.0f;
		for (int i=0; i<buttons.Length; i++) {
			// Button i starts turning 0.15*i s after startTime at 120 degrees per second. For
			// button 2 at 0.5 s: 90 - (0.5 - 0.3)*120 = 66, so the angle is -66, reaching 0 at
			// 1.05 s.
			float angle = -Mathf.Max(0,Mathf.Min(90,90-(Time.time-DELAY*i-startTime)*SPEED));
			buttons[i].transform.eulerAngles = new Vector3(0,angle,0);
			
			textshadow ts = buttons[i].GetComponent<textshadow>();
			if (ts != null) {
				ts.TransformShadows();
			}
		}

		// only server handles back and select buttons
		if (Network.isClient) {
			return;
		}
		
		// Networked players (client or host) go to the title screen; others go back to ChooseType.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			if (MainGame.isClient || MainGame.isHost) {
				Transitions.GotoLevel("TitleScreen");
			} else {
				Transitions.GotoLevel (PREVIOUS_SCREEN);
			}
		}

		// Pressing highlights the button in buttons named like the hit collider's parent;
		// releasing over it launches it through SelectedButton.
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
							Networkview.RPC ("SelectButton", RPCMode.All, i);
						}
					}			
				}
			}
			
			
			// The back button is hit-tested through the GUI camera; pressing only plays its click
			// and press animation.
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
				// Leaving here returns before lastVertical and lastHoriz are saved for this frame.
				if (go.name == "backButton") {
					go.GetComponent<CustomButton1> ().ClickUp();
					Transitions.GotoLevel (PREVIOUS_SCREEN);
					return;
				}
			}
		}

		// The release of Fire2 or Jump launches the highlighted button by its GameObject name, so
		// those names must match SelectedButton's cases.
		if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Jump")) {
			Networkview.RPC("ButtonPressedDown", RPCMode.All, selectedButton);
		}
		if (Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {
			Networkview.RPC("ButtonPressedUp", RPCMode.All, selectedButton);
			
			SelectedButton (buttons[selectedButton].name);
		}
		
		lastVertical = vertical;
		lastHoriz = horiz;
	}
	
	public void ButtonPressedDown(int N) {
		GetComponent<AudioSource>().PlayOneShot(click);
		buttons[N].GetComponent<CustomButton2> ().ClickDown();
	}
	public void ButtonPressedUp(int N) {
		buttons[N].GetComponent<CustomButton2> ().ClickUp();
	}
	
	/// <summary>
	/// Sets Transitions.trainingRace (except for Button1) and asks every peer to LoadLevel with a
	/// cup number. Unmatched names, including the empty name from a parentless collider, do
	/// nothing.
	/// </summary>
	private void SelectedButton(string goName) {
		// select button
		if (goName == "Button1") {
			Networkview.RPC ("LoadLevel", RPCMode.All, "XXXX", 1);				
		} 
		if (goName == "Button2") {
			Transitions.trainingRace = "Hurdles";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Hurdles", 2);				
		} 
		if (goName == "Button3") {
			Transitions.trainingRace = "Tennis";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Tennis", 3);							
		} 
		if (goName == "Button4") {
			Transitions.trainingRace = "Darts";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Darts", 4);				
		} 
		if (goName == "Button5") {
			Transitions.trainingRace = "Diving";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Diving", 5);				
		} 
		if (goName == "Button6") {
			Transitions.trainingRace = "Skiing";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Skiing", 5);				
		} 
		if (goName == "Button7") {
			Transitions.trainingRace = "Trampolining";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Trampolining", 5);				
		} 
		if (goName == "Button8") {
			Transitions.trainingRace = "Pole Vault";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Pole Vault", 5);				
		} 
		if (goName == "Button9") {
			Transitions.trainingRace = "Gymnastics";
			Networkview.RPC ("LoadLevel", RPCMode.All, "Gymnastics", 5);				
		}
	}
	
	/// <summary>
	/// Runs on every peer: stores the cup and, for cups 2-5, a three-entry mapSet, leaving mapSet
	/// unchanged for any other cup. For example, Hurdles sends cup 2, giving {7, 9, 13}.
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
