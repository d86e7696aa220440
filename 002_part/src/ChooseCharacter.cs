/*
 * Runs a character-select screen where one or two players on the device turn a turntable of six
 * animals and each claims one. Update turns stick, button and mouse input into Left/Right/Selected
 * calls and their player-two twins, which move a slot index; FixedUpdate then eases each turntable
 * one degree per step toward that index's angle. Every move goes through SetMark, which broadcasts
 * a Mark RPC and plays a sound and animations. A selection goes to RequestCharacter, which grants
 * each animal to the first asker and broadcasts CharacterAccepted; once every player holds an
 * animal it broadcasts LoadLevel, which stores the picks in Globals and MainGame and leaves the
 * scene.
 */
using UnityEngine;


public class ChooseCharacter : MonoBehaviour {

    int currentCharacter;
    int lastCharacter;
    int numberOfCharacters = 6;
    public Texture2D[] numbers;
    public Texture2D downArrow;

    public GameObject turntable;
    public GameObject[] characters;
    public GameObject[] PP;
    public GameObject AnimalSounds;
    public AudioClip[] squarks;
    public AudioClip click;
    public GameObject titleText;

    public GameObject origin;

    /// <summary>
    /// Maps a slot index (0 to 5, the order of characters around the turntable) to a Globals animal
    /// id; AnimalNumber does the reverse lookup.
    /// </summary>
    int[] animals = new int[] { Globals.GIRAFFE, Globals.HIPPO, Globals.RHINO, Globals.ZEBRA, Globals.LION, Globals.ELEPHANT};

    NetworkView networkview;
    float toAngle;
    float angle;
    int toSpeed = 1;

    string PREVIOUS_SCREEN = "TitleScreen";
    public GameObject origin2;
    public Camera guiCamera;
	public Camera guiCamera2;

    public Camera cam1;
    public Camera cam2;
    /// <summary>
    /// Set to -1 when player two's view is shown upside down, so Update mirrors mouse positions
    /// inside that view before reading them.
    /// </summary>
    float flip = 1.0f;

    public Camera fontTextCam1;
    public Camera fontTextCam2;

	public GameObject[] bubbles;
	/// <summary>
	/// Slots already granted to some player; Left and Right skip these.
	/// </summary>
	bool[] locked = new bool[6];
	int currentCharacter2 = 1, lastCharacter2 = 1;
	float toAngle2;
	float angle2;
	/// <summary>
	/// Axis values from the previous frame, compared in Update to tell whether the stick is pushing
	/// further out or easing back.
	/// </summary>
	float lastHorizontal, lastHorizontal2;
	float lastChangeTime = 0, lastChangeTime2 = 0;
	float startTimeOfMode;

	enum MODE { NORMAL, COUNTDOWN}
	MODE mode;

	bool lockPlayer = false;
	bool lockPlayer2 = false;
	/// <summary>
	/// Counts grants made by RequestCharacter; reaching Globals.numberOfPlayers starts the next
	/// scene.
	/// </summary>
	int lockedPlayers;

	public GameObject LeftGUI, RightGUI;

	public TextMesh countdownClock;

	/// <summary>
	/// Splits the screen between the two player cameras, putting player two on the top half for
	/// ABOVE_BELOW and OPPOSITE and on the right half for SIDE_BY_SIDE, then gives the GUI and text
	/// cameras the same viewports.
	/// </summary>
	void SetCameras(){
		MainGame.SPLITSCREEN splitScreen = MainGame.splitScreen;
		if (splitScreen == MainGame.SPLITSCREEN.ABOVE_BELOW ||
			splitScreen == MainGame.SPLITSCREEN.OPPOSITE){
			cam2.rect = new Rect(
				0,
				0.5f,
				1,
				0.5f);
			cam1.rect = new Rect(
				0,
				0.0f,
				1,
				0.5f);
		}
		else if (splitScreen == MainGame.SPLITSCREEN.SIDE_BY_SIDE){
			cam1.rect = new Rect(
				0.0f,
				0.0f,
				0.5f,
				1);
			cam2.rect = new Rect(
				0.5f,
				0.0f,
				0.5f,
				1);
		}
		if (splitScreen != MainGame.SPLITSCREEN.NONE){
			origin2.SetActive(true);
			guiCamera2.gameObject.SetActive(true);

			guiCamera.rect = cam1.rect;
			if (cam2 != null){
				guiCamera2.rect = cam2.rect;
			}
			fontTextCam2.GetComponent<Camera>().gameObject.SetActive(true);
			fontTextCam1.GetComponent<Camera>().rect = cam1.rect;
			fontTextCam2.GetComponent<Camera>().rect = cam2.rect;
		}
		// Turning player two's cameras 180 degrees about the view axis shows that half upside down
		// for someone facing the device from the other side; flip records this for mouse handling.
		if (splitScreen == MainGame.SPLITSCREEN.OPPOSITE){
			fontTextCam2.transform.Rotate(fontTextCam2.transform.forward, -180);
			guiCamera2.transform.Rotate(guiCamera2.transform.forward, -180);
			cam2.transform.Rotate(new Vector3(0,0,1), -180);
			flip = -1;
		}
		MainGame.AlignGUI(guiCamera, LeftGUI, RightGUI, guiCamera.orthographicSize);
	}
	void SetQuickAngles(){
		// Integer math gives 60 degrees per slot, e.g. slot 2 is 360*2/6 = 120; setting angle
		// directly here starts the turntables on their slots without the FixedUpdate sweep.
		angle = 360 * currentCharacter / numberOfCharacters;
		angle2 = 360 * currentCharacter2 / numberOfCharacters;
		origin.transform.eulerAngles = new Vector3 (0, -angle, 0);
		origin2.transform.eulerAngles = new Vector3(0, -angle2, 0);
	}
	void SetupAvatars(){
		for (int p = 0; p < Globals.numberOfPlayers; p++){
			if (PP[p] != null){
                // Material slot 1 of the face shows a down arrow when one player plays locally,
                // otherwise that player's number texture.
                GameObject fg = PP[p].transform.Find("Avatar").Find("face").gameObject;
				if (fg != null){
					if (Globals.multiplayer == false){
						if (Globals.numberOfPlayers == 1){
							fg.GetComponent<Renderer>().materials[1].mainTexture = downArrow;
						}
						else{
							fg.GetComponent<Renderer>().materials[1].mainTexture = numbers[p];
						}
					}
					else{
						fg.GetComponent<Renderer>().materials[1].mainTexture = numbers[p];
					}
				}
			}
		}
	}
    void Start () {
		SetCameras ();
        Globals.ResetOrientation();
        Globals.LoadLanguage();

        titleText.GetComponent<TextMesh>().text = Globals.T("Choose your champion");

        networkview = new NetworkView(this);
        SetupAvatars();

        Globals.initServer();

        // -1 means no choice yet; in a local game each player's previous animal is restored by
        // scanning animals for a match.
        currentCharacter = currentCharacter2 = -1;
        if (Globals.multiplayer) {
            currentCharacter = Globals.playerNumber;
			currentCharacter2 = Globals.playerNumber2;
        } else {
            for (int i = 0; i < animals.Length; i++) {
                if (animals[i] == Globals.playerToAnimal[Globals.playerNumber]) {
                    currentCharacter = i;
                }
                // A negative playerNumber2 means no second local player, so it is not used as an
                // index.
                if (Globals.playerNumber2 >= 0 && animals[i] == Globals.playerToAnimal[Globals.playerNumber2]) {
					currentCharacter2 = i;
				}
            }
        }         
        if (currentCharacter == -1) {
            currentCharacter = Random.Range(0, numberOfCharacters);
        }
        if (currentCharacter2 == -1 && Globals.playersOnDevice > 1) {
			// An offset of 1 to 5 modulo 6 keeps the second player off the first's slot, e.g. slot
			// 4 plus 3 gives 7 % 6 = 1.
			currentCharacter2 = currentCharacter + Random.Range(1, numberOfCharacters);
			currentCharacter2 = currentCharacter2 % numberOfCharacters;
		}


        // Clears every claim and freezes each character halfway through its driving clip at speed
        // 0, the idle pose CharacterWait also restores.
        for (int i = 0; i < characters.Length; i++) {
            Globals.animalToPlayer[i] = -1;
            Animation anim = characters[i].GetComponent<Animation>();
            if (anim["driving"]){
                anim.Play("driving", PlayMode.StopAll);
                anim["driving"].normalizedTime = 0.5f;
                anim["driving"].wrapMode = WrapMode.Once;
                anim["driving"].speed = 0;
            }
            Globals.GetChild(characters[i], "Bubble").SetActive(true);

			bubbles [i].SetActive (false);
        }


        // Angle
        SetQuickAngles();

        SetMark(Globals.playerNumber, currentCharacter, lastCharacter);

		if (Globals.playersOnDevice == 2) {
			SetMark (Globals.playerNumber2, currentCharacter2, lastCharacter2);
		}

		// Networked games start the selection timer at once and hide the back button.
		if (Globals.multiplayer){
			GameObject backGameObject = GameObject.Find ("backButton");
			StartCountdown ();
			if (backGameObject != null){
				backGameObject.SetActive (false);
			}
		}
	}
	void BackButtonActivated(){
		Transitions.GotoLevel (PREVIOUS_SCREEN);
	}
	void Update () {
		MainGame.AlignGUI (guiCamera, LeftGUI, RightGUI, guiCamera.orthographicSize);

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			if (MainGame.isClient || MainGame.isHost){
				Transitions.GotoLevel ("TitleScreen");
			}
			else{
				Transitions.GotoLevel (PREVIOUS_SCREEN);
			}
        }

		Rect viewRect1 = ViewRect (cam1);
		Rect viewRect2 = ViewRect (cam2);

		float horizontal = Input.GetAxis ("Horizontal");
		float horizontal2 = Input.GetAxis ("Horizontal2");



		// If the stick is easing back toward center, the step timer is cleared so the next push
		// outward moves at once instead of waiting 0.3 s.
		if (horizontal > 0 && horizontal < lastHorizontal){
			lastChangeTime = 0;
		}
		if (horizontal < 0 && horizontal > lastHorizontal){
			lastChangeTime = 0;
		}
		// A step needs the axis beyond 0.1 and still rising in that direction since last frame, so
		// a stick held at one value does not repeat, and steps are at least 0.3 s apart.
		if (Time.time - lastChangeTime > 0.3f){
			float threshold = 0.1f;
			if (horizontal > threshold && horizontal > lastHorizontal){
				Right ();
			}
			else if (horizontal < -threshold && horizontal < lastHorizontal){
				Left ();
			}
		}

		if (Globals.playersOnDevice == 2){
			if (horizontal2 > 0 && horizontal2 < lastHorizontal2){
				lastChangeTime2 = 0;
			}
			if (horizontal2 < 0 && horizontal2 > lastHorizontal2){
				lastChangeTime2 = 0;
			}
			if (Time.time - lastChangeTime2 > 0.3f){
				float threshold = 0.1f;
				if (horizontal2 > threshold && horizontal2 > lastHorizontal2){
					Right2 ();
				}
				else if (horizontal2 < -threshold && horizontal2 < lastHorizontal2){
					Left2 ();
				}
			}
		}



        // Presses only play the click sound; choosing happens on release, so one press selects
        // once. Fire2/Jump belong to player one, the _2 buttons to player two.
        if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire2_2") || Input.GetButtonDown("Jump") || Input.GetButtonDown("Jump_2") || Input.GetButtonDown("Click")) {
            GetComponent<AudioSource>().PlayOneShot(click);
        }
        if (Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {
			Selected ();
        }
		if (Input.GetButtonUp("Fire2_2") || Input.GetButtonUp("Jump_2")) {
			Selected2 ();
		}


		// Detect Mouse clicks
		if (Input.GetButtonDown("Click")){
			// Pressing on the back button in either GUI view only shows it pressed; its action
			// runs on release below.
			Ray ray = guiCamera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				GameObject obj = hit.collider.gameObject;
				if (obj.name == "backButton"){
					obj.GetComponent<CustomButton1>().ClickDown();
				}
			}
			ray = guiCamera2.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				GameObject obj = hit.collider.gameObject;
				if (obj.name == "backButton"){
					obj.GetComponent<CustomButton1>().ClickDown();
				}
			}
		}
		if (Input.GetButtonUp("Click")){
			Ray ray = guiCamera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit)) {
				GameObject obj = hit.collider.gameObject;
				if (obj.name == "backButton"){
					obj.GetComponent<CustomButton1>().ClickUp();
					// Returning here keeps the same release from also being read as a turntable
					// tap.
					BackButtonActivated();
					return;
				}
			}

			ray = guiCamera2.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit)) {
				GameObject obj = hit.collider.gameObject;
				if (obj.name == "backButton"){
					obj.GetComponent<CustomButton1>().ClickUp();
					BackButtonActivated();
					return;
				}
			}

			// A tap acts by horizontal position: left part steps left, right part steps right,
			// middle selects. With two players the bounds move toward the center: 0.25 + 0.33/2 =
			// 0.415 and 0.25 + 0.66/2 = 0.58 of screen width.
			Vector2 pos = Input.mousePosition;
			float s0 = 0.33f;
			float s1 = 0.66f;
			if (Globals.playersOnDevice == 2){
				s0 = 0.25f + s0 / 2.0f;
				s1 = 0.25f + s1 / 2.0f;
			}
			if (viewRect1.Contains (pos)){
				if (pos.x / Screen.width < s0){
					Left ();
				}
				else if (pos.x / Screen.width > s1){
					Right ();
				}
				else{
					Selected ();
				}
			}
			else if (viewRect2.Contains (pos)){
				if (flip == -1){
					// Mirrors the point through the view's center to undo the 180 degree turn,
					// e.g. view (0,540,1920,540) and click (100,600) gives (1820,1020).
					pos = new Vector3 (2 * viewRect2.x+  viewRect2.width - pos.x, 2 * viewRect2.y+ viewRect2.height - pos.y);
				}
				if (pos.x / Screen.width < s0){
					Left2 ();
				}
				else if (pos.x / Screen.width > s1){
					Right2 ();
				}
				else{
					Selected2 ();
				}
			}
		}



		// Targets follow the indices set this frame; FixedUpdate moves the shown angles toward
		// them.
		toAngle = 360 * currentCharacter / numberOfCharacters;
		toAngle2 = 360 * currentCharacter2 / numberOfCharacters;
		lastHorizontal = horizontal;
		lastHorizontal2 = horizontal2;

		if (Globals.multiplayer){
			// Counts down from 30 in whole seconds: after 0.5 s it shows 30, after 29.5 s it shows
			// 1, after 30.2 s it shows 0 and picks the current animal; later frames keep calling
			// Selected until an accepted choice sets lockPlayer.
			int countdown = (int)Mathf.Max (0, 30 - Mathf.Floor (Time.time - startTimeOfMode) + 0.9f);
			countdownClock.text = "" + countdown;
			if (countdown == 0){
				Selected ();
			}
		}
    }
	/// <summary>
	/// Asks for the animal under player one's marker, handled locally on the server and sent as an
	/// RPC otherwise; ignored once player one's choice is accepted.
	/// </summary>
	void Selected(){
		if (lockPlayer){
			return;
		}
		if (isServer() == true) {
			RequestCharacter(Globals.playerNumber, animals[currentCharacter]);
		} else {
			networkview.RPC("RequestCharacter", RPCMode.Server, Globals.playerNumber, animals[currentCharacter]);
		}

	}
	void Selected2(){
		// -1: no second player has a slot on this device.
		if (lockPlayer2 || currentCharacter2 < 0){
			return;
		}
		if (isServer() == true) {
			RequestCharacter(Globals.playerNumber2, animals[currentCharacter2]);
		} else {
			networkview.RPC("RequestCharacter", RPCMode.Server, Globals.playerNumber2, animals[currentCharacter2]);
		}

	}
	/// <summary>
	/// Shows the clock and records the start time the countdown in Update measures from.
	/// </summary>
	public void StartCountdown(){
		countdownClock.gameObject.SetActive (true);
		mode = MODE.COUNTDOWN;
		startTimeOfMode = Time.time;
	}



 
	/// <summary>
	/// Rebuilds the animal-to-player table from each player's last marked animal, then saves this
	/// device's picks in MainGame; YOUR_CAR2 is -1 without a second local player.
	/// </summary>
	public void LoadLevel(string n) {
        for (int i = 0; i < Globals.animalToPlayer.Length; i++) {
            Globals.animalToPlayer[i] = -1;
        }

        for (int p = 0; p < 6; p++) {
            int c = Globals.playerToAnimal[p];
            if (c >= 0) {
                Globals.animalToPlayer[c] = p;
            }
        }

        MainGame.YOUR_CAR = animals[currentCharacter];
		if (Globals.playersOnDevice == 2) {
			MainGame.YOUR_CAR2 = animals[currentCharacter2];
		} else {
			MainGame.YOUR_CAR2 = -1;
		}


        Transitions.GotoLevel(n);
    }
    /// <summary>
    /// The old slot returns to the idle pose only when no other player's marker still rests on that
    /// animal. Then every peer moves the marker, and the new character squawks and cheers.
    /// </summary>
    void SetMark(int player, int character, int lastCharacter) {

		bool found = false;
		for (int p = 0; p < 6; p++) {
			if (p != player && Globals.playerToAnimal[p] == animals [lastCharacter]) {
				found = true;
			}
		}
		if (!found) {
			CharacterWait (lastCharacter);
		}

		networkview.RPC("Mark", RPCMode.All, new object[] {player, character});

		// squarks is indexed by animal id, not slot index.
		playSound (animals[character]);
		CharacterCheer(character); 

    }
	/// <summary>
	/// Steps one slot back, wrapping 0 to 5 via (0 - 1 + 6) % 6, and skips locked slots, giving up
	/// after six tries. Setting lastChangeTime starts the 0.3 s repeat delay.
	/// </summary>
	void Left(){
		if (lockPlayer){
			return;
		}
		lastCharacter = currentCharacter;
		int tries = 0;
		do {
			currentCharacter = (currentCharacter - 1 + numberOfCharacters) % numberOfCharacters;
			tries++;
		} while (locked[currentCharacter] && tries < numberOfCharacters);

		SetMark(Globals.playerNumber, currentCharacter, lastCharacter);
		lastChangeTime = Time.time;

	}
	/// <summary>
	/// Same as Left but forward, e.g. slot 5 becomes (5 + 1) % 6 = 0.
	/// </summary>
	void Right(){
		if (lockPlayer){
			return;
		}
        lastCharacter = currentCharacter;
		int tries = 0;
		do {
			currentCharacter = (currentCharacter + 1) % numberOfCharacters;
			tries++;
		} while (locked[currentCharacter] && tries < numberOfCharacters);
		SetMark(Globals.playerNumber, currentCharacter, lastCharacter);
		lastChangeTime = Time.time;
	}
	/// <summary>
	/// Player-two twin of Left, with its own index, lock flag and timer.
	/// </summary>
	void Left2(){
		if (lockPlayer2){
			return;
		}
		lastCharacter2 = currentCharacter2;
		int tries = 0;
		do {
			currentCharacter2 = (currentCharacter2 - 1 + numberOfCharacters) % numberOfCharacters;
			tries++;
		} while (locked[currentCharacter2] && tries < numberOfCharacters);
		SetMark(Globals.playerNumber2, currentCharacter2, lastCharacter2);
		lastChangeTime2 = Time.time;
	}
	void Right2(){
		if (lockPlayer2){
			return;
		}
		lastCharacter2 = currentCharacter2;
		int tries = 0;
		do {
			currentCharacter2 = (currentCharacter2 + 1) % numberOfCharacters;
			tries++;
		} while (locked[currentCharacter2] && tries < numberOfCharacters);
		SetMark(Globals.playerNumber2, currentCharacter2, lastCharacter2);
		lastChangeTime2 = Time.time;
	}
    void playSound(int C) {
        GetComponent<AudioSource>().PlayOneShot(squarks[C]);
    }
    void FixedUpdate() {
        // Moves one degree per physics step the shorter way round: from 300 to 0 it counts up
        // through 359 and wraps to 0; from 0 to 300 it counts down from 359. Targets are multiples
        // of 60, so whole-degree steps land exactly and stop.
        if (angle < toAngle && toAngle - angle < 180 || angle - toAngle >= 180) {
            angle = (angle + toSpeed) % 360;
        } else if (angle > toAngle && angle - toAngle > -180 || angle - toAngle <= -180) {
            angle = (angle - toSpeed + 360) % 360;
        }
        origin.transform.eulerAngles = new Vector3(0, -angle, 0);


		if (angle2 < toAngle2 && toAngle2 - angle2 < 180 || angle2 - toAngle2 >= 180) {
			angle2 = (angle2 + toSpeed) % 360;
		} else if (angle2 > toAngle2 && angle2 - toAngle2 > -180 || angle2 - toAngle2 <= -180) {
			angle2 = (angle2 - toSpeed + 360) % 360;
		}
		origin2.transform.eulerAngles = new Vector3(0, -angle2, 0);
    }

    void CharacterCheer(int characterNumber) {
        // Plays the cheer once, then queues waving to follow it.
        characters[characterNumber].GetComponent<Animation>().CrossFade("cheering2");
		characters[characterNumber].GetComponent<Animation>()["cheering2"].wrapMode = WrapMode.Once;
        characters[characterNumber].GetComponent<Animation>().CrossFadeQueued("waving");
    }
    void CharacterWait(int i) {
		characters[i].GetComponent<Animation>().CrossFade("driving");
		characters[i].GetComponent<Animation>()["driving"].normalizedTime = 0.5f;
		characters[i].GetComponent<Animation>()["driving"].wrapMode = WrapMode.Once;
		characters[i].GetComponent<Animation>()["driving"].speed = 0;
    }




    public void RemoveMark(int playerNumber){
		PP[playerNumber].SetActive(false);
	}
	public void Mark(int playerNumber, int characterNumber){
		float d = 0.6f;
		// Places the marker on a circle of radius 0.6 at height 29, 60 degrees per slot: slot 1
		// gives x ≈ 0.52, z = -0.3, turned -60 degrees. The animal stored in playerToAnimal is
		// what LoadLevel reads later.
		PP[playerNumber].transform.localPosition = new Vector3(d * Mathf.Sin(characterNumber * 2 * Mathf.PI / numberOfCharacters), 29, -d* Mathf.Cos (characterNumber * 2 * Mathf.PI / numberOfCharacters));
		PP[playerNumber].transform.localEulerAngles = new Vector3(0, -characterNumber * 360 / numberOfCharacters, 0);
        Globals.playerToAnimal[playerNumber] = animals[characterNumber];
	}	
	/// <summary>
	/// First asker wins; animalToPlayer -1 means free. Grants and refusals are broadcast through
	/// CharacterAccepted.
	/// </summary>
	public void RequestCharacter(int playerNumber, int animalNumber){
		if (Globals.animalToPlayer [animalNumber] == -1) {
			Globals.animalToPlayer [animalNumber] = playerNumber;
			Debug.Log ("Animal " + animalNumber + " is free");
			lockedPlayers ++;
			networkview.RPC ("CharacterAccepted", RPCMode.All, true, playerNumber, animalNumber);
			if (lockedPlayers == Globals.numberOfPlayers){
				Debug.Log ("lockedPlayers=" + lockedPlayers + " NumberOfPlayers=" + Globals.numberOfPlayers);
				networkview.RPC ("LoadLevel", RPCMode.All, "ChooseType");
			}
		} else {
			Debug.Log ("Rejected");
			networkview.RPC ("CharacterAccepted", RPCMode.All, false, playerNumber, animalNumber);
		}
	}
	/// <summary>
	/// Turns an animal id back into its slot index; unknown ids give slot 0.
	/// </summary>
	int AnimalNumber(int C){
		for (int i = 0; i < 6; i ++) {
			if (animals [i] == C) {
				return i;
			}
		}
		return 0;
	}
	/// <summary>
	/// Runs on every peer. Locks the local player whose request it was, shows the taken slot's
	/// bubble and locks it; a local player whose marker sits on a slot someone else just took is
	/// pushed on with Right or Right2.
	/// </summary>
	public void CharacterAccepted(bool accepted, int playerNumber, int animalNumber){
		if (accepted == true) {
			
			if (playerNumber == Globals.playerNumber) {
				lockPlayer = true;
			}
			if (playerNumber == Globals.playerNumber2) {
				lockPlayer2 = true;
			}
			int a = AnimalNumber (animalNumber);
			Debug.Log ("" + a);
			bubbles [a].SetActive (true);
			locked [a] = true;
			if (playerNumber != Globals.playerNumber && a == currentCharacter) {
				Right ();
			}
			if (playerNumber != Globals.playerNumber2 && Globals.playersOnDevice == 2 && a == currentCharacter2) {
				Right2 ();
			}
		} else {
			Debug.Log ("***Not accepted***");
		}
	}
	/// <summary>
	/// Converts a camera's normalized viewport into pixels with the same bottom-left origin as
	/// Input.mousePosition, e.g. (0.5,0,0.5,1) on 1920x1080 becomes (960,0,960,1080).
	/// </summary>
	Rect ViewRect(Camera cam){
		


		return new Rect(
			cam.rect.x * Screen.width,
			cam.rect.y * Screen.height,
			cam.rect.width * Screen.width,
			cam.rect.height * Screen.height);
	}
    bool isServer() {
        return true;
    }
}
