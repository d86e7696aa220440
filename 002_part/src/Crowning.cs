/*
 * Runs the winner scene as three timed phases driven by mode and startTimeOfLevel, which is reset
 * at each change so every phase measures time from its own start. Start shows only the player's
 * animal out of six and prepares the crown, camera and flags, and it shows the rainbow only for a
 * final score of at least 750. Update then lowers the crown for 3 s, grows the animal for 3 s, and
 * finally flies it upward for 10 s before returning to the title screen. Escape or Back leaves for
 * the title screen at any time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crowning : MonoBehaviour {


	public GameObject[] animals;
	public GameObject mainCamera;
	public GameObject rainbow;
	public Material[] icons;
	public GameObject[] flags;

	private Vector3 startCameraPosition;
	private Vector3 startAnimalPosition;
	private enum MODE {CROWN_FALLING,GROWING,HALO,FLYING};

	private MODE mode = MODE.CROWN_FALLING;
	private GameObject crown;
	private Vector3 crownEnd;
	private Vector3 crownStart;
	private float timeOfCrownAnim = 3;
	private float timeOfGrowing = 3;
	private float timeOfFlying = 10;
	/// <summary>
	/// If no SteamStatsAndAchievements object is found this stays null, and only the log message
	/// follows.
	/// </summary>
	private static SteamStatsAndAchievements stats = null;
	private float startTimeOfLevel = 0;
	private GameObject yourAnimal;
	public GameObject rainbowTrail;
	private float startAngle;
	private float startCameraAngle;

	// Use this for initialization
	void Start () {
		var A = MainGame.YOUR_CAR;
		for(int i=0; i<6; i++) {
			// animals needs at least six entries; MainGame.YOUR_CAR picks the one left active, and
			// that animal must have "driver" and "crown" children.
			animals[i].SetActive(i== A); 
		}
		yourAnimal = animals[A];
		Animation a = Globals.GetChild(yourAnimal,"driver").GetComponent<Animation>();
		a["waving"].wrapMode = WrapMode.Loop;
		a.Play("waving");
		crown = Globals.GetChild(yourAnimal,"crown");
		crownEnd = crown.transform.localPosition;
		// The crown starts 0.2 units along its local forward axis and is moved back to its
		// authored position during CROWN_FALLING.
		crownStart=crown.transform.localPosition + Vector3.forward * 0.2f;
		startTimeOfLevel = Time.time;
		stats = FindObjectOfType<SteamStatsAndAchievements>();
		// give spinning giraffe taller camera
		if (A == Globals.GIRAFFE) 
			mainCamera.transform.Translate(Vector3.up * 0.3f);
		// Taken after the giraffe lift, so GROWING scales out from the raised camera position.
		startCameraPosition = mainCamera.transform.position;
		if(stats == null) 
			Debug.Log("Stats not found");
		else {
			stats.wonGame = true;
		}

		// A zero x-scale hides the trail until FLYING stretches it.
		rainbowTrail.transform.localScale = new Vector3(0,2,1);
		if (Globals.finalScore >= 750) {
			rainbowTrail.SetActive(true);
			rainbow.SetActive(true);
		} else {
			rainbowTrail.SetActive(false);
			rainbow.SetActive(false);
		}

		for(int i=0; i<flags.Length; i++) {
			// Every flag gets the icon material at the player's index, so icons needs an entry for
			// each possible YOUR_CAR value.
			flags[i].GetComponent<Renderer>().material = icons[A];
		}

	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			Transitions.GotoLevel("TitleScreen");
		}
		if (mode == MODE.CROWN_FALLING) {
			float delta = Mathf.Clamp((Time.time - startTimeOfLevel)/timeOfCrownAnim, 0, 1);
			crown.transform.localPosition = Vector3.Lerp(crownStart,crownEnd, delta);
			if (Time.time - startTimeOfLevel > timeOfCrownAnim) {
				mode = MODE.GROWING;
				// Indexes 2 and 1 require at least three AudioSources on this object.
				GetComponents<AudioSource>()[2].pitch = 0.5f;
				GetComponents<AudioSource>()[2].Play();
				startTimeOfLevel = Time.time;
				Animation a = Globals.GetChild(yourAnimal,"driver").GetComponent<Animation>();
				a["cheering2"].wrapMode = WrapMode.Loop;
				a.CrossFade("cheering2");
			}
		} else if (mode == MODE.GROWING) {
			float delta = Mathf.Clamp((Time.time - startTimeOfLevel)/timeOfGrowing, 0, 1);
			// Scale runs from 1 to 6 over timeOfGrowing; for example at 1.5 s delta is 0.5, giving
			// a scale of 3.5.
			yourAnimal.transform.localScale = Vector3.one * (1 + delta * 5);
		    Vector3 P = yourAnimal.transform.position;
			P = new Vector3(P.x,0.2f,P.z);
			// The camera's offset from a point under the animal at height 0.2 is multiplied by the
			// same factor as the scale, so the growing animal stays framed about the same.
			mainCamera.transform.position = P + (startCameraPosition - P) * (1 + delta*5);
			if (Time.time - startTimeOfLevel > timeOfGrowing) {
				GetComponents<AudioSource>()[1].Play();
				mode = MODE.FLYING;
				startTimeOfLevel = Time.time;
				Animation a = Globals.GetChild(yourAnimal,"driver").GetComponent<Animation>();
				a["diving"].wrapMode = WrapMode.Loop;
				a.CrossFade("diving");
				startAnimalPosition = yourAnimal.transform.position;
				startCameraAngle = mainCamera.transform.eulerAngles.x;
				// The angle between up and the camera-to-animal vector (lowered by 5) is recorded
				// here so that FLYING can tilt the camera by how much it changes.
				startAngle = Vector3.Angle(mainCamera.transform.position - yourAnimal.transform.position + Vector3.down * 5, Vector3.up);
			}
		} else if (mode == MODE.FLYING) {
			float FLY_VELOCITY= 20;
			float dist = (Time.time - startTimeOfLevel) * FLY_VELOCITY;
			// Rises at 20 units per second, so it is 200 units up when the 10-second flight ends.
			yourAnimal.transform.position = startAnimalPosition + Vector3.up * dist;
			float angle = Vector3.Angle(mainCamera.transform.position - yourAnimal.transform.position + Vector3.down * 5, Vector3.up);
			var R = mainCamera.transform.eulerAngles;
			// Pitch moves by the change in that angle from its starting value, which keeps the
			// climbing animal in view.
			mainCamera.transform.eulerAngles = new Vector3(startCameraAngle - (angle - startAngle),R.y,R.z);
			// Trail length follows the animal's height at twice its y value.
			rainbowTrail.transform.localScale = new Vector3(yourAnimal.transform.position.y*2,2,1);

			if (Time.time - startTimeOfLevel > timeOfFlying) {
				Transitions.GotoLevel("TitleScreen");
			}
		}
	}
}
