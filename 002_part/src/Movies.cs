/*
 * Runs the movie selection menu. Start reads total wins, sets the translated labels and highlights
 * the first button, and SetPadlocks shows a padlock on each movie not yet earned. Every frame
 * Update checks for the typed unlock word and the play-time countdown, moves the highlight with
 * stick or keys, and turns a button press or mouse release into a scene change through
 * SelectedButton. The locked flags and unlock switches are static, so they last for the session
 * across reloads of this scene.
 */
using System.Linq;
using UnityEngine;

public class Movies : MonoBehaviour {

	
	/// <summary>
	/// Static, so a movie once unlocked stays unlocked while the game runs; SetPadlocks only ever
	/// clears these flags.
	/// </summary>
	private static bool[] locked = {true,true,true,true,true,true,true,true};
	/// <summary>
	/// Wins needed per movie button, by index: with 12 wins, buttons 0 and 1, needing 5 and 10, are
	/// open.
	/// </summary>
	public static float[] points = {5,10,15,20,25,30,35};
	public GameObject LeftGUI;
	public GameObject RightGUI;
	public Camera GUICamera;
	public AudioClip click;
	public GameObject[] buttons;
	public int test3;
	public GameObject music;
	public GameObject milesText;
	public GameObject unlockText;
	public GameObject youtubeText;
	public TextMesh titleText;

	//for entering the secret unlock code
	private char[] secretCode = "xxxxxx".ToCharArray();
	//the code that unlocks all movies
	private char[] unlockCode = "unlock".ToCharArray();
	/// <summary>
	/// cursor points at the oldest character in the six-slot ring buffer secretCode, which is also
	/// where the next key is written.
	/// </summary>
	private int cursor; //offset from the start of the buffer
	//the color we start with
	Color originalColor;
	//the color of a highlighted button
	Color highlightColor = Color.yellow;

	private int numberOfWins;
	private float lastVertical;
	private float lastHorizontal;
	/// <summary>
	/// unlockAll starts the countdown or is set by the debug button; unlockedAll means every movie
	/// is open.
	/// </summary>
	private static bool unlockAll = false;
	public static bool unlockedAll = false;
	const int secondsToUnlick = 7200;

	// Use this for initialization
	void Start () {
		//get total number of wins so far
		numberOfWins = PlayerPrefs.GetInt("totalWins",0);
		//load the language file
		Globals.LoadLanguage();
		//make sure the music is stopped
		StartMusic.StopMusic();
		//align the left and right images to the edges of the current aspect ratio
		ChooseRace.AlignGUI(GUICamera,LeftGUI,RightGUI);
		originalColor = buttons[0].GetComponent<Renderer>().material.color;
		// selectedButton is 0 here, so the first button starts highlighted, matching lastSelected.
		buttons[selectedButton].GetComponent<Renderer>().material.color = highlightColor;
		SetPadlocks ();
		milesText.GetComponent<TextMesh>().text = Globals.T ("Total") + " " + numberOfWins + " " + Globals.T ("wins");
		youtubeText.GetComponent<TextMesh>().text = Globals.T ("More on") + "\nYouTube";
		titleText.text = Globals.T ("Choose a movie");
		if (unlockAll && !unlockedAll) {
			unlockText.SetActive(true);
		}
	}

	private void SetPadlocks() {
		for (int i=0; i<buttons.Length; i++) {
			// unlockedAll opens every button regardless of wins.
			if (numberOfWins >= points[i] || unlockedAll) {
				locked[i] = false;
			}
			Globals.GetChild(buttons[i],"paddlock").SetActive(locked[i]);
		}
	}

	void OnGUI() {
		if ((Globals.debugMode==true) && (GUILayout.Button("Unlock"))) {
			unlockAll = true; //only works for the current session
			unlockedAll = true;
			SetPadlocks();
		}
	}

	int NumberOfButtons = 6;
	//the three buttons in a row
	const int BUTTONS_IN_ROW = 3;
	int selectedButton;
	int lastSelected;
	private float lastChangeTime = 0;
	//names of the movies
	private string[] movieNames = new string[]{ "parachute", "crocodile snow", "Gym Room", "snake_charming", "fishing", "stalk_prey", "xxx", "yyy"};
	// Update is called once per frame
	void Update () {
		if (unlockAll && !unlockedAll) {
			//if we are still waiting for the timer to run out then
			int secs = (int)(secondsToUnlick - (Globals.playingTimeLastSession + Time.realtimeSinceStartup));
			unlockText.GetComponent<TextMesh>().text = "Unlock " + secs + " seconds";
			if (secs <= 0) {
				unlockedAll = true;
				unlockText.GetComponent<TextMesh>().text = string.Empty;
				SetPadlocks();
			}
		}

		if (Input.anyKeyDown && Input.inputString.Length > 0) {
			secretCode[cursor] = Input.inputString[0];
			cursor = (cursor + 1) % secretCode.Length;
			// Reading the buffer from cursor gives the last six keys in typed order, so the check
			// passes right after the final letter of unlock, whatever came before.
			bool codeWord = true;
			for (int i=0; i<unlockCode.Length; i++) {
				char c = secretCode[(i+cursor) % secretCode.Length];
				if (c != unlockCode[i]) {
					codeWord = false;
				}
			}
			if (codeWord == true) {
				Debug.Log ("****UNLOCK****");
				unlockText.SetActive(true);
				// The code word only starts the timed unlock; the movies open when the countdown
				// above reaches zero.
				unlockAll = true;
			}
		}

		//align the left and right GUI images to the edges of the current aspect ratio
		ChooseRace.AlignGUI(GUICamera,LeftGUI,RightGUI);
		//retrieve controller axes value  
		float vertical = Input.GetAxis("Vertical");
	    float horizontal = Input.GetAxis("Horizontal");
		//move back to 0 if we suddenly change direction
		if (vertical > 0 && vertical < lastVertical) {
			lastChangeTime = 0;
		}
		if (vertical < 0 && vertical > lastVertical) {
			lastChangeTime = 0;
		}
		if (horizontal > 0 && horizontal < lastHorizontal) {
			lastChangeTime = 0;
		}
		if (horizontal < 0 && horizontal > lastHorizontal) {
			lastChangeTime = 0;
		}
		//if enough time has passed then treat the joypad as waiting for an event
		if (Time.time - lastChangeTime > 0.3f) {
			float jitter = 0.1f;
			if (vertical > jitter && vertical > lastVertical) {
				Up();
			} else if (vertical < -jitter && vertical < lastVertical) {
				Down();
			} else if (horizontal > jitter && horizontal > lastHorizontal) {
				Right();
			} else if (horizontal < -jitter && horizontal < lastHorizontal) {
				Left();
			}
		}
		//save current joypad settings for next iteration
		lastVertical = vertical;
		lastHorizontal = horizontal;
		
		if ((Input.GetButtonDown("Fire2") || (Input.GetButtonDown ("Jump")))) {
		    GetComponent<AudioSource>().PlayOneShot(click);
			buttons[selectedButton].GetComponent<CustomButton1>().ClickDown();
		}
		// The action happens on release, after the pressed look from ClickDown.
		if ((Input.GetButtonUp("Fire2") || (Input.GetButtonUp ("Jump")))) {
			buttons[selectedButton].GetComponent<CustomButton1>().ClickUp();
			SelectedButton(buttons[selectedButton].name);
		}

		if (Input.GetButtonDown("Click")) {
			//make a raycast starting with the GUI camera
		    Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
		    RaycastHit hit;
		    //raycast succeeds
		    if (Physics.Raycast(ray, out hit)) {
				//get the hit GameObject 
			    GameObject go = hit.collider.gameObject;

				// Clicking a movie button only moves the highlight to it; the scene change waits
				// for the release handled below.
				for (int i=0; i<buttons.Length; i++) {
					if (buttons[i].name == go.name) {
						SelectButton(i);
					}
				}

				if (go.name == "backButton") {
		    		GetComponent<AudioSource>().PlayOneShot(click);
			    	go.GetComponent<CustomButton1>().ClickDown();
				}
				if (go.name == "Movie Button") {
			    	music.GetComponent<AudioSource>().Stop();
					Debug.Log("Movie Button Pressed");
					Application.OpenURL("https://www.youtube.com/c/SampleMovieChannel");
				}

			}
		}
	
		if (Input.GetButtonUp("Click")) {
			//just say what you hit
		    Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
		    RaycastHit hit;
		    // The release is raycast again and acts on whatever lies under the pointer then, so
		    // pressing one button and releasing over another selects the second.
		    if (Physics.Raycast(ray, out hit)) {
			    GameObject go = hit.collider.gameObject;
				//tell the button to do the selection effect
				if (go.GetComponent<CustomButton1>() != null) {
					go.GetComponent<CustomButton1>().ClickUp();
				}
				//jump to a new level
				SelectedButton(go.name);
			}
		}

		//Esc/Back button clicked on the controller
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			Transitions.GotoLevel("TitleScreen");
		}

	}

	//This button has been selected either by mouse click or joypad button
	private void SelectedButton(string GOname) {
		Debug.Log ("SelectedButton " + GOname);
		// Buttons must be named Movie 1 Button, Movie 2 Button and so on; Movie N maps to index
		// N-1 in locked and movieNames, and locked movies are ignored.
		for (int i=0; i<movieNames.Length; i++) {
			if (locked[i] == false && GOname == "Movie " + (i+1) + " Button") {
				//if there is a named level to hand then go to this level
				if (movieNames[i] != string.Empty) {
					Debug.Log("Goto level " + movieNames[i]);
					Transitions.GotoLevel(movieNames[i]);
				}
			}
		}
		if (GOname == "backButton") {
			Transitions.GotoLevel("TitleScreen");
		}
	}

	void Up() {
		// Buttons form two rows of three on a wrapping grid: Up from 1 gives (1+6-3)%6 = 4, and
		// from 4 gives 1.
		selectedButton = (selectedButton + NumberOfButtons - BUTTONS_IN_ROW) % NumberOfButtons;
		SelectButton(selectedButton);
		lastChangeTime = Time.time;
	}

	void Down() {
		selectedButton = (selectedButton + BUTTONS_IN_ROW) % NumberOfButtons;
		SelectButton(selectedButton);
		lastChangeTime = Time.time;
	}

	void Left() {
		// Adding NumberOfButtons before subtracting keeps the result non-negative, so Left from 0
		// gives 5.
		selectedButton = (selectedButton + NumberOfButtons - 1) % NumberOfButtons;
		SelectButton(selectedButton);
		lastChangeTime = Time.time;
	}

	void Right() {
		selectedButton = (selectedButton + 1) % NumberOfButtons;
		SelectButton(selectedButton);
		lastChangeTime = Time.time;
	}

	void SelectButton(int N) {
		//un-highlight the old one
		selectedButton = N;
		// lastSelected still holds the previous index, so the old highlight is removed before the
		// new one is set and lastSelected is updated.
		buttons[lastSelected].GetComponent<Renderer>().material.color = originalColor;
		//highlight the new one
		buttons[selectedButton].GetComponent<Renderer>().material.color = highlightColor;
		lastSelected = selectedButton;
		//click on the button
		GetComponent<AudioSource>().PlayOneShot(click);
	}
}
