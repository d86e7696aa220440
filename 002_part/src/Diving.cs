/*
 * Runs a three-dive springboard minigame, with a helper that pitches a camera toward the diver. A
 * single mode value drives FixedUpdate and Update. FixedUpdate handles physics, spin input, board
 * bending, walking and climbing. Update handles button- and height-triggered transitions and
 * footstep sounds. They share velocity, grav, drag, board and the board spring state. On reaching
 * the water a score is computed from the diver's orientation, added to totalScore and shown on the
 * audience's cards. A fade to black then calls Reset, which returns the diver to the ladder, or,
 * after maxDives, hands the normalized total to the next race.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// Pitches its object about the x axis toward owner each frame, keeping yaw and roll at zero.
/// </summary>
public class DiveFollow : MonoBehaviour {
	public GameObject owner;
	public bool match;
	Vector3 offset;
	void Start () {
		offset = transform.position - owner.transform.position;
		if(match)
			offset=Vector3.zero;
	}
	void LateUpdate () {
		// Atan2 of the y gap over the z gap is the owner's elevation seen from this object. For
		// example, owner 1 unit higher and 1 unit further in z gives 45°, so the rotation applied
		// is -27° (60% of it, negated).
		float angle = Mathf.Atan2(owner.transform.position.y-transform.position.y,owner.transform.position.z-transform.position.z);
		float angle2 = Mathf.Atan2(owner.transform.position.x-transform.position.x,owner.transform.position.z-transform.position.z);

		// Rotation is zeroed before Rotate so the pitch does not accumulate across frames.
		transform.eulerAngles =new Vector3(0f, 0f,0f);
		transform.Rotate(Vector3.right,-angle*Mathf.Rad2Deg*.6f);
	}
}
public class Diving : MonoBehaviour {
	/// <summary>
	/// Only ON_BOARD, PRE_JUMP, SPRING, DIVING, CLIMBING and JUMPING_SHARK are assigned by the
	/// shown code.
	/// </summary>
	enum MODE {
		ON_BOARD,
		PRE_JUMP,
		SPRING,
		DIVING,
		IN_POOL,
		CLIMBING,
		SIDE_OF_POOL,
		SWIMMING_BACK,
		JUMPING_SHARK
	}
	MODE mode = MODE.ON_BOARD;
	public Camera maincamera;
	public GameObject[] divingBoard;
	public Text scoreText;
	public GameObject sharkContainer;
	public ParticleSystem splashParticles;
	public GameObject splashAnimation;
	public Material[] numbers;
	/// <summary>
	/// Both arrays are indexed for six divers: scoreCards by diver index, audience by seat, holding
	/// the five divers other than the player.
	/// </summary>
	GameObject[] scoreCards = new GameObject[6];
	GameObject[] audience = new GameObject[5];
	public FadeToBlack fadeToBlack;
	public AudioClip creak;
	public AudioClip hitboard;
	public AudioClip rattle;
	public AudioClip splash;
	public AudioClip footstep;
	public Text diveNumberText;
	int numberOfBoards = 3;
	Vector3 lowerBoardStart;
	Quaternion lowerBoardRotationStart;
	int board = 0;
	float springiness = 200f;
	public GameObject[] divers;
	GameObject player;
	int playerID;
	float divingboardAngle;
	float divingboardSpeed;
	Vector3 velocity =  Vector3.zero;
	float timeOfLanding = 0f;
	float startTimeOfSplash = 0f;
	float startTimeOfMode;
	public Camera mainCamera;
	bool hitwater;
	Animation anims;
	float grav = -10f;
	float drag = 1f;
	/// <summary>
	/// Spot where the diver stands on each board after leaving the ladder. Its y is that board's
	/// height, used for the landing, spring and ladder-top thresholds. The third entry's z is
	/// implicitly 0.
	/// </summary>
	Vector3[] boardBack = new Vector3[]{new Vector3(-5.50f,3.84f,0f),
		new Vector3(-5.50f,8.35f,0f),
		new Vector3(-4.4f,12.86f)};
	public static Diving instance;
	Vector3 ladderStart = new Vector3(-6.4f, 1.4f, -1.56f);
	int diveNumber = 1;
	int totalScore;
	int maxDives = 3;
	const float firstFootStep = 0.1f;
	const float secondFootStep = 0.6f;
	float lastTimeOfClip = 0f;
	bool fadingOut = false;
	void Start () {
		Cursor.visible = false;
		// Without a custom character playerID stays 0.
		if(Globals.customCharacter)
			playerID = MainGame.YOUR_CAR;
		instance = this;
		StartMusic.StopMusic();
		player = divers[playerID];
		anims = Globals.GetChild(player,"driver").GetComponent<Animation>();
		anims["driving"].wrapMode = WrapMode.Loop;
		anims["standing"].wrapMode = WrapMode.Loop;
		anims["standing"].wrapMode = WrapMode.Loop;
		if(anims["climbing"])
			anims["climbing"].wrapMode = WrapMode.Loop;
		if(Globals.customCharacter) {
			player.transform.position = new Vector3(-1.6f,3.84f,0f);
			player.transform.eulerAngles = new Vector3(0f,90f,0f);
			maincamera.GetComponent<DiveFollow>().owner = player;
		}
		// The starting rotation is the reference that CalcScore measures against and that is
		// restored whenever the diver steps onto a board.
		lowerBoardStart = player.transform.position;
		lowerBoardRotationStart = player.transform.rotation;

		int aud = 0;
		// Seats every non-player diver in a row at x 1.5, 2.5, … facing the pool, and hides the
		// player's own score card. Audience members either rock, more slowly for the giraffe, or
		// hold showscore frozen at speed 0 until ShowScore runs.
		for(int i = 0; i < 6; i++) {
			scoreCards[i] = Globals.GetChild(divers[i],"score card");
			if(i!=playerID) {
				audience[aud] = divers[i];
				audience[aud].transform.position = new Vector3(1.5f+aud,1f,5.2f);
				audience[aud].transform.eulerAngles = new Vector3(0,180f,0f);
				Animation anim = Globals.GetChild(divers[i],"driver").GetComponent<Animation>();
				aud++;
				if(anim["rocking"]) {
					if(i!=Globals.GIRAFFE)
						anim["rocking"].speed = 0.6f;
					else
						anim["rocking"].speed = .5f;
					anim["rocking"].wrapMode = WrapMode.Loop;
					anim.Play("rocking");
				}
				else if(anim["showscore"]) {
					anim["showscore"].speed = 0;
					anim.Play("showscore");

				}
			}
			else {
				scoreCards[i].SetActive(false);
			}

		}
		startTimeOfMode = Time.time;
	}
	/// <summary>
	/// Skips the board entirely: switches to DIVING with an up-and-forward velocity and normal
	/// gravity.
	/// </summary>
	public void MakeFall() {

		grav = -10f;
		velocity = new Vector3(1f,5f);
		mode = MODE.DIVING;
	}
	void FixedUpdate () {
		const float strafeSpeed = 250f;
		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");
		float z = Input.GetAxis("Axis3");
		if(mode == MODE.ON_BOARD) {
			// Idling more than 5 s on a board starts the shark animation for that board.
			// JUMPING_SHARK gets no walking, jump or spin handling, so it ends only through the
			// reset conditions in Update.
			if(Time.time-startTimeOfMode>5f) {
				Debug.Log("Jumping shark");
				mode =  MODE.JUMPING_SHARK;
				startTimeOfMode = Time.time;
				sharkContainer.GetComponent<Animator>().enabled = true;
				if(board==0)
					sharkContainer.GetComponent<Animator>().Play("shark jump");
				if(board==1)
					sharkContainer.GetComponent<Animator>().Play("shark jump 2");
				if(board==2)
					sharkContainer.GetComponent<Animator>().Play("shark jump 3");
			}
		}
		// Simple Euler step: velocity is scaled by drag, gravity is added, then the position
		// moves. A drag of 1 means no damping.
		if(mode == MODE.DIVING || mode == MODE.PRE_JUMP || mode == MODE.SPRING) {
			velocity *= drag;
			velocity += Vector3.up*grav*Time.fixedDeltaTime;
			player.transform.position += velocity*Time.fixedDeltaTime;
		}
		if(mode == MODE.DIVING) {
			Vector3 rot = new Vector3(x,y,z);
			// Each axis past the 0.01 dead zone spins the diver at up to 250°/s about x, z and y
			// respectively.
			if(Mathf.Abs(x) > 0.01f) {
				player.transform.Rotate(Vector3.right*Time.fixedDeltaTime*x*strafeSpeed);
				anims.CrossFade("driving");
			}
			if(Mathf.Abs(y) > 0.01f) {
				player.transform.Rotate(Vector3.forward*Time.fixedDeltaTime*y*strafeSpeed);
				anims.CrossFade("driving");
			}
			if(Mathf.Abs(z) > 0.01f) {
				player.transform.Rotate(Vector3.up*Time.fixedDeltaTime*z*strafeSpeed);
				anims.CrossFade("driving");
			}
			if(rot.magnitude <= 0.01f && anims["diving"])
				anims.CrossFade("diving");



		}
		if(mode == MODE.SPRING) {
			// While springing, board bend follows the diver's height relative to the board point
			// at 110 weight units per unit. For example, 0.1 below gives -11, shown as weight 11
			// on blend shape 1.
			divingboardAngle = (player.transform.position-boardBack[board]).y*110;
		}
		// Positive bend drives shape 0 and negative bend drives shape 1 by magnitude, so at most
		// one shape is nonzero.
		divingBoard[board].GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0,divingboardAngle>=0f?divingboardAngle:0f);
		divingBoard[board].GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(1,divingboardAngle<0f?-divingboardAngle:0f);
		if(mode != MODE.ON_BOARD) {
			// Damped spring: speed loses 5% per step and is pulled back in proportion to bend
			// times springiness (50 while springing, 400 after launch), so the board wobbles and
			// settles.
			divingboardSpeed *= .95f;
			divingboardSpeed -= divingboardAngle*Time.fixedDeltaTime*springiness;
			divingboardAngle += divingboardSpeed*Time.fixedDeltaTime;
		}

		if(mode == MODE.CLIMBING) {
			const float climbSpeed = 0.05f;
			// Climbing is confined between y 1.5 and 0.35 below the top board. The climbing clip
			// is scrubbed with the motion, and adding length before the modulo keeps a downward
			// scrub non-negative.
			if((y < 0 && player.transform.position.y > 1.5f) ||
			   (y > 0 && player.transform.position.y < (boardBack[numberOfBoards-1].y-0.35f))) {
				player.transform.position += Vector3.up*y*climbSpeed;
				if(anims["climbing"])
					anims["climbing"].time = (anims["climbing"].time + y*climbSpeed*1.7f + anims["climbing"].length) % anims["climbing"].length;
			}
		}

		if(mode == MODE.ON_BOARD) {
			const float walkSpeed = 0.03f;
			float oldX = player.transform.position.x;
			player.transform.position = player.transform.position + Vector3.right*x*walkSpeed;
			Vector3 temp = player.transform.position;
			// Walking is clamped between x -5.7 and the board's tip at -1.5 + 0.5 × board, e.g.
			// -0.5 on board 2.
			player.transform.position = new Vector3(Mathf.Clamp(temp.x,-5.7f,-1.5f+0.5f*board),temp.y,temp.z);
			Vector3 pos = player.transform.position;
			float newX = pos.x;
			// The running clip is driven by distance moved rather than by playback, so it only
			// advances while the diver walks. Moving under 10% of a full step counts as standing.
			anims["running"].time = (anims["running"].time + (newX-oldX)*1 + anims["running"].length) % anims["running"].length;
			if(Mathf.Abs((newX-oldX)/walkSpeed) < 0.1f) {
				anims["running"].speed = 1f;
				anims.CrossFade("standing");
			}
			else {
				anims["running"].speed = 0f;
				anims.Play("running");
			}
		}
		if(mode == MODE.DIVING) {
			const float endHeight = -0.3f;
			// Below y -0.3 the diver is in the water. The first such step plays the splash, moves
			// the particles to the diver's x and scores once, guarded by hitwater. Gravity then
			// flips to +10 with drag 0.95, so the diver is slowed and pushed back up. Above the
			// line normal values return, giving a bob.
			if(player.transform.position.y < endHeight) {
				if(!hitwater) {
					GetComponent<AudioSource>().PlayOneShot(splash);
					splashParticles.Play();
					timeOfLanding = Time.time;
					Vector3 temp = splashParticles.transform.position;
					temp.x = Globals.GetChild(player,"driver").transform.position.x;
					splashParticles.transform.position = temp;
					int score = CalcScore();
					ShowScore(score);
				}
				hitwater = true;
				grav = 10f;
				drag = 0.95f;
			}
			else {
				grav = -10f;
				drag = 1f;
			}
		}
	}
	/// <summary>
	/// A bitten board can no longer be stepped onto from the ladder.
	/// </summary>
	public void BoardBitten(int i) {
		boardsBitten[i] = true;
	}
	/// <summary>
	/// Each judge card shows floor(score/5 + offset + 0.1). For score 37, xx is 7.4 and the cards
	/// read 7, 7, 8, 7, 8, which average 7.4. A score of 50 needs numbers up to index 10.
	/// </summary>
	private void ShowScore(int score) {
		float xx = score/5f;
		for(int i = 0; i < 6; i++) {
			if(i!=playerID) {
				Animation anim = Globals.GetChild(divers[i],"driver").GetComponent<Animation>();
				if(anim["showscore"]) {
					anim["showscore"].speed = 1f;
					anim.CrossFade("showscore");
				}
				int offsetIndex = 0;
				float[] cardOffsets = new float[5]{0.4f,0.0f,0.8f,0.2f,0.6f};
				// Offsets are used in card order while skipping the player's card, so the five
				// offsets cover the five judge cards.
				for(int j = 0; j < scoreCards.Length; j++) {
					if(j!=playerID && scoreCards[j]) {
						int val = (int)(Mathf.Floor(xx+cardOffsets[offsetIndex]+.1f));
						scoreCards[j].GetComponent<Renderer>().material = numbers[val];
						offsetIndex++;
					}
				}
			}
		}
	}
	/// <summary>
	/// Fades the splash alpha from 1 to about 0.1 over 0.9 s, one step per frame, then hides it.
	/// </summary>
	IEnumerator doSplash() {
		startTimeOfSplash = Time.time;
		splashAnimation.SetActive(true);
		while(Time.time-startTimeOfSplash<0.9f) {
			Color col = splashAnimation.GetComponent<Renderer>().material.color;
			col.a = 1f-(Time.time-startTimeOfSplash)/1f;
			splashAnimation.GetComponent<Renderer>().material.color = col;
			yield return 1;
		}
		splashAnimation.SetActive(false);
	}
	bool[] boardsBitten = new bool[3];
	/// <summary>
	/// The ideal entry is 180° from the standing pose. The score is floor(max(0, 5·(10 − off/2)) +
	/// 0.5). For example, 170° gives off 10 and 25 points, exactly 180° gives 50, and 20° or more
	/// off gives 0.
	/// </summary>
	private int CalcScore() {
		float angle = Quaternion.Angle(player.transform.rotation,lowerBoardRotationStart);
		float degreesOff = Mathf.Abs(angle-180f);
		int score = 0;
		score = (int)Mathf.Floor(Mathf.Max (0,5*(10f-degreesOff/2f))+0.5f);
		totalScore += score;
		scoreText.text = string.Empty+totalScore;
		return score;
	}

	// Update is called once per frame
	void Update () {
		// A footstep plays when the clip's normalized time crosses 0.1 or 0.6 in either direction.
		// Changes of 0.25 or more, such as the wrap from near 1 back to 0, are ignored. Pitch
		// varies by ±10% on the second AudioSource.
		if(mode == MODE.ON_BOARD || mode == MODE.CLIMBING) {
			float time = 0;
			if(mode == MODE.ON_BOARD)
				time = anims["running"].normalizedTime%1f;
			if(mode == MODE.CLIMBING)
				time = anims["climbing"].normalizedTime%1f;
			if(Mathf.Abs(lastTimeOfClip - time) < 0.25f) {
				if(((time >= firstFootStep && lastTimeOfClip < firstFootStep) ||
				    (time >= secondFootStep && lastTimeOfClip < secondFootStep)) ||
				   ((time < firstFootStep && lastTimeOfClip >= firstFootStep) ||
				    (time < secondFootStep && lastTimeOfClip >= secondFootStep))){
					GetComponents<AudioSource>()[1].pitch = 1f+Random.Range(-1f,1f)*0.1f;
					GetComponents<AudioSource>()[1].PlayOneShot(footstep);
				}
			}
			lastTimeOfClip = time;
		}
		float x = Input.GetAxis("Horizontal");
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			Transitions.GotoLevel(Globals.restartScreen);
		}

		// Pushing right on the ladder picks any board within 0.8 of its height, the last match
		// winning. The diver is moved onto it unless it is bitten, restarting the 5 s idle timer.
		if(x > 0.1f && mode == MODE.CLIMBING) {
			float y = player.transform.position.y;
			bool found = false;
			for(int i = 0; i < numberOfBoards; i++) {
				if(Mathf.Abs(y-boardBack[i].y)<0.8f) {
					board = i;
					found = true;
				}
			}
			if(found && !boardsBitten[board]) {
				mode = MODE.ON_BOARD;
				startTimeOfMode = Time.time;
				anims.Play("running");
				anims["running"].speed = 0f;
				player.transform.rotation = lowerBoardRotationStart;
				player.transform.position = boardBack[board];
			}
		}
		if(Input.GetButtonDown("Skip") && Globals.skipLevels) {
			Transitions.NextRace(0f);
		}
		if((Input.GetButtonDown("Jump") ||
		    Input.GetButtonDown("Fire2"))) {
			if(mode == MODE.ON_BOARD) {
				// Jumping is allowed only within 0.5 of the board tip, and it starts with an
				// upward speed of 4.
				if(player.transform.position.x > (-2+0.5f*(board))) {
					mode = MODE.PRE_JUMP;
					anims["hands_up"].wrapMode = WrapMode.Loop;
					anims.CrossFade("hands_up",0.3f);

					velocity = new Vector3(0,4f);
				}
			}
		}
		if(mode == MODE.PRE_JUMP) {
			if(velocity.y < 0) {
				anims.CrossFade("standing",0.5f);
			}
		}
		if(mode == MODE.PRE_JUMP) {
			// Landing back below board height starts the spring: the board is kicked down at speed
			// -100. Gravity becomes +10 so the diver slows and rides the board up.
			if(player.transform.position.y < boardBack[board].y) {
				mode = MODE.SPRING;
				springiness = 50f;
				divingboardAngle = 0f;
				divingboardSpeed = -100f;
				grav = 10f;
				GetComponent<AudioSource>().PlayOneShot(hitboard);
			}

		}
		if(mode == MODE.SPRING) {
			// Once 0.2 above the board, the diver launches with velocity (2, 5) under normal
			// gravity and the board stiffens to 400.
			if(player.transform.position.y >   boardBack[board].y+0.2f) {
				divingboardSpeed = 0f;
				grav = -10f;
				velocity = new Vector3(2f,5f);
				mode = MODE.DIVING;
				GetComponent<AudioSource>().PlayOneShot(rattle);
				springiness = 400; 
			}
		}
		// A dive ends on R, on falling below y -6, or 3 s after landing. fadingOut makes sure only
		// one fade is started, and Reset runs when it completes.
		if(Input.GetKeyDown(KeyCode.R) || 
		   (player.transform.position.y < (diveNumber == maxDives?-6:-6) ||
		    ((mode == MODE.DIVING) && Time.time-timeOfLanding>3f && timeOfLanding != 0))) {
			if(!fadingOut) {
				fadingOut = true;
				fadeToBlack.FadeDown(1.5f,() => {
					Reset();
				});
			}
		}
	}
	/// <summary>
	/// Counts the finished dive. After the last one, the race gets totalScore / (maxDives·50), e.g.
	/// 90 / 150 = 0.6. Otherwise the diver is put at the ladder bottom in CLIMBING, with physics
	/// and board state cleared. Audience animations restart, and showscore is sampled at time 0 and
	/// stopped so it holds its first pose.
	/// </summary>
	void Reset() {
		fadingOut = false;
		fadeToBlack.FadeUp(() => {});
		diveNumber++;
		diveNumberText.text = string.Empty+Mathf.Min(maxDives,diveNumber)+"/"+maxDives;
		if(diveNumber > maxDives) {
			float scale = (((float)totalScore)/(maxDives*50));
			Transitions.NextRace(scale);

			return;
		}
		mode = MODE.CLIMBING;
		grav = -10f;
		hitwater = false;
		drag = 1f;
		divingboardAngle = 0f;
		divingboardSpeed = 0f;
		if(anims["climbing"]) {
			anims.Play("climbing");
			anims["climbing"].speed = 0f;
		}
		player.transform.position = ladderStart;
		player.transform.eulerAngles = Vector3.zero;
		timeOfLanding = 0f;
		for(int i = 0; i < 6; i++) {
			if(i!=playerID) {
				Animation anim = Globals.GetChild(divers[i],"driver").GetComponent<Animation>();
				if(anim["rocking"]) {
					anim["rocking"].wrapMode = WrapMode.Loop;
					anim.Play("rocking");
				}
				else if(anim["showscore"]) {
					anim["showscore"].time = 0f;
					anim.Play("showscore");
					anim.Sample();
					anim.Stop();

				}
			}


		}
	}
}
