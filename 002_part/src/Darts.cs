/*
 * Runs a darts level in which one dart at a time is thrown at the screen centre, flown along a
 * straight line to the raycast hit point, and scored by sampling the board texture's colour and UV
 * position. Three darts make a round. After a 3-second pause the screen fades to a croc pulling a
 * lever, then fades back and Reset clears the board. Every finished round after the first makes
 * the board spin faster. Mode gates which input and physics steps run, and fadingOut stops a fade
 * from being started again on every physics step during the 3-second waits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Darts : MonoBehaviour {

	private enum MODE {NONE,FLYING,RESETTING,CROC_LEVER};
	private MODE mode = MODE.NONE;
	public GameObject[] guiDarts;
	public Camera crocCamera;
	public GameObject lever, kingCroc, dartPrefab, dartBoard;
	public AudioClip hitSound;
	public Texture2D boardTexture;
	public Text scoreText,goesText;

	public FadeToBlack fadeToBlack;
	
	public static Darts instance;
	private GameObject you;
	public GameObject[] players;
	public Text sights;
	public GameObject bigScore;

	private int yourID;
	/// <summary>
	/// Counts down by one for each thrown dart and is used only for the goes display.
	/// </summary>
	private int numGoes = 24;
	private int rounds = 0;
	private Vector3 vel;
	int score = 0;
	private Vector3 startPoint,endPoint;
	private float t;
	private float startRotation,startTimeOfMode;
	private float endRotation;
	private Vector3 rotDart;
	private GameObject currentDart;
	private List<GameObject> darts = new List<GameObject>();
	/// <summary>
	/// Board values clockwise from the top sector, indexed by the sector number that GetScore
	/// computes.
	/// </summary>
	private int[] scoreSectors = {20,1,18,4,13,6,10,15,2,17,3,19,7,16,8,11,14,9,12,5};
	private float damping = 0.99f;
	private float timeOfFlashScore;
	private int dartsOnBoard;
	private float timeOfFlight = 0.5f;
	private bool fadingOut = false;
	private Vector3 hitPoint;
	private int thisScore;
	private int thisMultiplier = 1;
	public float ACCEL= 2;
	public float VEL=1;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		
		if (Globals.customCharacter) {
			yourID = MainGame.YOUR_CAR;
		}
		// yourID stays 0 unless Globals.customCharacter is set, and players needs six entries
		// because of the loop below.
		you = players[yourID];
        StartMusic.StopMusic();
		instance = this;
		// A random starting angular velocity makes the camera drift before any input is given.
		vel = new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),0);
		score = 0;
		updateScore();
		if(Globals.customCharacter) {
			yourID = MainGame.YOUR_CAR;
			you.transform.position = new Vector3(0,-1.3f,-3.96f);
			you.transform.eulerAngles = Vector3.zero;
			you.transform.localScale = Vector3.one;

		}
		for(int i=0; i<6; i++) {
			if(i!=yourID) {
				players[i].SetActive(false);
			}
		}
	}
	
	public void introEnded() {	
		Debug.Log("intro ended");
		Camera.main.GetComponent<Animator>().enabled = false;
	}


	/// <summary>
	/// Runs after the lever fade: rounds goes up, which raises the board's spin speed in
	/// FixedUpdate, and every thrown dart is destroyed with all three dart icons shown again.
	/// </summary>
	void Reset() {
		crocCamera.gameObject.SetActive(false);
		rounds ++;
		fadingOut = false;
		sights.text = "+";
		fadeToBlack.FadeUp(delegate {});
		mode = MODE.NONE;
		foreach(GameObject dart in darts) {
			Destroy(dart);
		}
		dartsOnBoard = 0;
		SetDartsGUI(3);
		darts.Clear();
	}
	
	void CrocLever() {
		fadingOut = false;
		fadeToBlack.FadeUp(delegate {});
		Debug.Log("Croc Lever");
		mode = MODE.CROC_LEVER;
		startTimeOfMode = Time.time;
		crocCamera.gameObject.SetActive(true);
		kingCroc.GetComponent<Animation>().Play("pull_lever");
	}

	void FixedUpdate() {
		if (rounds == 1)
		{
			float speed = 20;
			dartBoard.transform.Rotate(Vector3.forward, Time.fixedDeltaTime * speed);
		}
		if (rounds == 2)
		{
			float speed = 40;
			dartBoard.transform.Rotate(Vector3.forward, Time.fixedDeltaTime * speed);
		}
		if (rounds == 3)
		{
			float speed = 60;
			dartBoard.transform.Rotate(Vector3.forward, Time.fixedDeltaTime * speed);
		}


		if ((mode == MODE.RESETTING) && Time.time - startTimeOfMode > 3 && !fadingOut) {

			if (rounds == 2)
			{
				// With rounds at 2 the divisor is 540; for example a total of 270 passes 0.5 to
				// NextRace.
				float score01 = this.score * 1f / ((rounds + 1) * 180);
				Transitions.NextRace(score01);
			}
			else
			{

				fadingOut = true;
                sights.text = "";
				// In the other rounds, fade out over 0.5 s and then switch to the lever scene,
				// which fades back up.
				fadeToBlack.FadeDown(0.5f, () => {
					CrocLever();
				});
			}
		}
		if(mode == MODE.CROC_LEVER && Time.time - startTimeOfMode > 3 && !fadingOut) {
				fadeToBlack.FadeDown(0.5f,()=> {Reset();});
			fadingOut = true;
		}
		
		if (mode == MODE.FLYING) {
			// Linear interpolation by t/timeOfFlight: at t=0.25 of 0.5 the dart is halfway from
			// the camera to endPoint.
			Vector3 P = (startPoint * (timeOfFlight - t) + t * endPoint) / timeOfFlight;
			float rot = (startRotation * (timeOfFlight - t) + t * endRotation) / timeOfFlight;
			t += Time.fixedDeltaTime;
			currentDart.transform.position = P;
			currentDart.transform.eulerAngles += rotDart * Time.fixedDeltaTime;
			if (t >= timeOfFlight) {
				currentDart.transform.position = endPoint;
				currentDart.transform.eulerAngles += rotDart ;
				// Parenting with world position kept makes a dart that hit the board turn with it
				// from then on.
				bool hit = GetScore();
				if (hit) {
					currentDart.transform.SetParent( dartBoard.transform,true);
				}
				mode = MODE.NONE;
				GetComponent<AudioSource>().PlayOneShot(hitSound);
				Debug.Log("Score=" +  thisScore);
				flashScore(thisScore);
				// The flashed number is the base score; the running total adds it multiplied by
				// the ring factor.
				score += thisScore*thisMultiplier;
				updateScore();
				numGoes--;
				goesText.text = "" + numGoes;
				dartsOnBoard++;
				// On the third dart, RESETTING starts the 3-second wait checked above.
				if (dartsOnBoard == 3) {
					mode = MODE.RESETTING;
					startTimeOfMode = Time.time;
				}
			}
		}

		// camera movement.
		if ((mode ==MODE.NONE) || (mode == MODE.FLYING) || mode == MODE.RESETTING) {

			float KX = Input.GetAxis("Horizontal");
			float KY = Input.GetAxis("Vertical");
			// Vertical input pitches and horizontal input yaws; the result is added to vel, so
			// input accelerates the camera rather than setting its speed.
			Vector3 A = new Vector3(-KY,KX,0);
			vel = vel + A * Time.fixedDeltaTime * ACCEL;
			Vector3 newA = Camera.main.transform.eulerAngles + vel * Time.fixedDeltaTime; 
			// prevent from going too far up or down 
			float angle = newA.x;
			// Maps the pitch to 0–180, so 350 becomes 10 and is allowed, while 275 becomes 85, is
			// rejected, and halts all motion by clearing vel.
			if (angle > 180) {angle = 360 - angle;}
			if(angle > -80 && angle < 80) {
				Camera.main.transform.eulerAngles = newA; 
			} else {
				vel = Vector3.zero;
			}
		}
	}
	
	void SetDartsGUI(int N) {
		for(int i=0; i<3; i++) {
			guiDarts[i].SetActive(i < N); 
			
		}
	}
	
	/// <summary>
	/// A ray through mp that hits nothing throws no dart and leaves mode unchanged.
	/// </summary>
	void CreateDart(Vector2 mp) {
		Ray ray = Camera.main.ScreenPointToRay( mp );
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit)) {
			hitPoint = hit.point;
			GameObject d = GameObject.Instantiate(dartPrefab, hit.point,Quaternion.LookRotation(Vector3.back));
			darts.Add(d);
			mode = MODE.FLYING;
			// Shows the darts still in hand: with none on the board yet, two icons remain.
			SetDartsGUI(2-dartsOnBoard);
			t = 0;
			// The 0.01 forward offset gives the end point that the flight lands on.
			endPoint = hit.point + Vector3.forward * 0.01f;
			startPoint = Camera.main.transform.position;
			currentDart = d;
			d.transform.position = startPoint;
			startRotation = Random.Range(0,360);
			endRotation = startRotation + Random.Range(-90,90);
			d.transform.rotation = Camera.main.transform.rotation;
			d.transform.Rotate(Vector3.up,180);
			rotDart = new Vector3(Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f),Random.Range(-1.0f,1.0f))*3;
		}
	}

	/// <summary>
	/// Squared RGB distance under 0.01, so (0.95,0,0) matches red with 0.0025 while alpha is
	/// ignored.
	/// </summary>
	bool CloseColors(Color A, Color B) {
		return ((A.r-B.r) * (A.r-B.r) + (A.g-B.g) * (A.g-B.g) + (A.b-B.b) * (A.b-B.b)) < 0.01f;
	}

	// get the score from the dart board...
	bool GetScore() {
		// Recasts from the camera toward the stored hit point, so the result depends on what lies
		// on that line when the dart lands.
		Ray ray = new Ray(Camera.main.transform.position, hitPoint - Camera.main.transform.position);	
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit)) {
			Debug.Log("HIT NAME=" + hit.collider.name);
			if (hit.collider.name != "dartboard") {
				thisScore = 0;
				return false;
			}
			Vector2 U = hit.textureCoord;
			Color pixel = boardTexture.GetPixelBilinear(U.x,U.y);
			Debug.Log("Color="+ pixel);
			string pieColor = "";
			if (CloseColors(pixel,new Color(1,0,0,1)))
				pieColor = "RED";
			else if (CloseColors(pixel,new Color(1,1,1,1)))
				pieColor = "WHITE";
			else if (CloseColors(pixel,new Color(0,0.5f,0,1)))
				pieColor = "GREEN";
			else if (CloseColors(pixel,new Color(0,0,0,1)))
				pieColor = "BLACK";
			else {
				Debug.Log("NOT HIT");
			}
			// using center
			Vector3 P = hit.textureCoord;
			// r is the squared distance from the texture centre, so r < 0.02 means closer than
			// about 0.141 in UV units.
			float r = (P.x - 0.5f) * (P.x - 0.5f) + (P.y -0.5f) * (P.y - 0.5f);
			Debug.Log("r=" + r);
			
			// The 9-degree shift centres each 18-degree sector on its value: a point straight
			// above the centre gives theta 9, which is sector 0 and scores 20, while a point
			// directly to the right gives 99, which is sector 5 and scores 6.
			float theta = Mathf.Atan2(P.x-0.5f,P.y-0.5f) * Mathf.Rad2Deg + 9;
			if (theta < 0) 
				theta += 360;
			// theta stays in 0 up to 189 or 189 up to 360 after the wrap, so the sector is always
			// from 0 to 19.
			int sector = (int)Mathf.Floor(theta/18);
			
			thisScore = scoreSectors[sector];
			thisMultiplier = 1;
			// hit triple/double ring
			if (r > 0.07f) {
				if (pieColor == "GREEN" || pieColor == "RED") {
					thisMultiplier = 2;
				}
			}
			if (r < 0.07f && r > 0.02f) {
				if (pieColor == "GREEN" || pieColor == "RED") {
					thisMultiplier = 3;
				}
			}
			if (r < 0.02f && pieColor == "GREEN") {
				thisScore = 25;
			}
			
			if (r < 0.02f && pieColor == "RED") {
				thisScore = 50;
			}
			// Beyond r 0.128, only a red or green pixel still scores.
			if (r > 0.128f && pieColor != "RED" && pieColor != "GREEN") {
				thisScore = 0;
			}
			
			return true;	
		}
		return false;
	}
	
	void flashScore(int score) {
		removeFlashScore();
		timeOfFlashScore = Time.time;
		if (thisMultiplier == 1)
			bigScore.GetComponent<MakeText>().CreateText("" + score);
		else 
			bigScore.GetComponent<MakeText>().CreateText("" + score + "x" + thisMultiplier);
		// Places the score text slightly above the dart and toward the camera.
		bigScore.transform.position = currentDart.transform.position + Vector3.up * 0.2f + Vector3.back * 0.6f;
	}
	
	void removeFlashScore () {
		foreach(Transform t in bigScore.transform) {
			Destroy(t.gameObject);
		}
	}
	
	
	void updateScore() {
		scoreText.text = "" + score;
	}
	
	// Update is called once per frame
	void Update () {
		if (mode == MODE.CROC_LEVER) {
			// The lever turns from 45 down to -20 degrees at 33 degrees per second, reaching the
			// end after about 1.97 s.
			float delta = (Time.time - startTimeOfMode)*33;
			float val = Mathf.Clamp(45 - delta,-20,45);
			lever.transform.localEulerAngles = new Vector3(0,0,val);
		}
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			Transitions.GotoLevel(Globals.restartScreen);
		}
		// Clears the flashed score one second after it appears.
		if ((timeOfFlashScore != 0) && (Time.time - timeOfFlashScore > 1.0)) {
			removeFlashScore();
		}
		
		if ((Input.GetButtonDown("Fire2")) || Input.GetKeyDown(KeyCode.Space)) {
			// A throw is only accepted in NONE, so there is never more than one dart in flight.
			if ((mode != MODE.FLYING) && (mode != MODE.RESETTING) && (mode != MODE.CROC_LEVER)) {
				CreateDart(new Vector2(Screen.width/2,Screen.height/2));
			}
		}
		if (Input.GetButtonDown("Skip") && Globals.skipLevels) {
			Transitions.NextRace(0);
		}
	}
}
