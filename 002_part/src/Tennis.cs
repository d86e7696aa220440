/*
 * Runs a one-on-one tennis match. A mode state machine is advanced in Update, the ball is moved by
 * physics, and points are scored from ground bounces. Start places the characters, sets up
 * animations and puts the ball in your hand. PaddleHit launches the ball toward the far side, and
 * BallHitGround decides points and out calls. WhoToServe then alternates the serve and reparents
 * the ball to the server's hand. FixedUpdate steers the opponent toward the ball, moves your
 * player from the input axes and bends the net around you. When either score reaches MAX_SCORE, a
 * 0 to 1 rating goes to Transitions.NextRace after a short delay.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tennis : MonoBehaviour {

	public GameObject[] players;
	public GameObject[] shadows;
	public Material[] icons;

	public Image yourIcon;

	public GameObject croc;
	public GameObject ball;
	public Text infoText;
	public Text scoreText;

	int scoreOponent;
	int scoreYou;

	GameObject oponent;
	GameObject you;

	public GameObject net1;
	public GameObject net2;
	public GameObject pole1;
	public GameObject pole2;
	public static Tennis instance;

	public bool realShadow = true;

	public AudioClip hitball;
	public AudioClip beep;


	int MAX_SCORE = 5;

	enum MODE
	{
		IN_PLAY,
		OPONENT_SERVE,
		YOUR_SERVE,
		OPONENT_RECENTER,
		YOUR_RECENTER,
		TO_EXIT
	};

	
	
	/// <summary>
	/// Start sets this to YOUR_SERVE again, with a 2 second length.
	/// </summary>
	MODE mode = MODE.YOUR_SERVE;

	/// <summary>
	/// Flips the sideways term of your return. With x = 0.3, the x velocity is -(-1)·0.3·10·(-1) =
	/// -3 before ballSpeed scales it.
	/// </summary>
	float PONG = -1.0f;
	float speed = 7.5f;
	float opSpeed = 3.5f;
	float ballSpeed = 0.5f;
	
	/// <summary>
	/// lengthOfMode and timeOfModeStart are written only by SetMode. Update reads them both for
	/// timed transitions and as the duration of the opponent's smoothstep walk.
	/// </summary>
	float lengthOfMode = 0.0f;
	float timeOfModeStart = 0.0f;

	/// <summary>
	/// 0 means you serve next and 1 means the opponent does. WhoToServe flips it before every new
	/// serve.
	/// </summary>
	int playerToServe;
	/// <summary>
	/// Saved before ballInHand reparents the ball to a hand bone, so each serve can return the ball
	/// to its scene parent.
	/// </summary>
	Transform ballParent;

	Player yourPlayer;
	Player oponentPlayer;
	/// <summary>
	/// Stays 0 unless a custom character is chosen. It indexes both players and icons.
	/// </summary>
	int playerID;

	void Start () 
	{
		Cursor.visible = false;

		if (Globals.customCharacter)
		{
			playerID = MainGame.YOUR_CAR;
		}

		Debug.Log ("FIxed delta time="+Time.fixedDeltaTime);
		// Must run before ballInHand below, which changes the parent.
		ballParent = ball.transform.parent;

		StartMusic.StopMusic ();

		yourPlayer.SetMode(Player.MODE.NOTHING, 0.5f);
		oponentPlayer.SetMode(Player.MODE.NOTHING, 0.5f);

	
		Tennis.instance = this;
	
		oponent = croc;
		you = players[playerID];
		
		SetMode(MODE.YOUR_SERVE,2.0f);
		playerToServe = 0;
		infoText.text = "Your Serve";
		yourPlayer.anims = Globals.GetChild(you,"driver").GetComponent<Animation>();
		oponentPlayer.anims = Globals.GetChild(oponent,"driver").GetComponent<Animation>();

		yourPlayer.anims["standing_with_racket"].wrapMode = WrapMode.Loop;
		oponentPlayer.anims["standing_with_racket"].wrapMode = WrapMode.Loop;
		yourPlayer.anims["running"].wrapMode = WrapMode.Loop;
		oponentPlayer.anims["running"].wrapMode = WrapMode.Loop;
		
		// Set the current animation
		if (yourPlayer.anims["standing_with_racket"])
		{
			yourPlayer.anims.Play("standing_with_racket");
		}
		
		// Set the current animation
		if (oponentPlayer.anims["standing_with_racket"])
		{
			oponentPlayer.anims.Play("standing_with_racket");
		}
		
		// Hides the first six shadow objects, so the shadows array needs at least six entries.
		if (realShadow)
		{
			for (int i =0; i<6; i++)
			{
				shadows[i].SetActive(false);
			}
		}
		
		// Swaps the world position and rotation of the HIPPO object with your character's, so your
		// character takes the HIPPO slot.
		if (Globals.customCharacter)
		{
			//Top player
			int opv = Globals.HIPPO;
			Vector3 tempPosition=players[opv].transform.position;
			Quaternion tempRotation=players[opv].transform.rotation;

			players[opv].transform.position = players[playerID].transform.position;
			players[opv].transform.rotation = players[playerID].transform.rotation;
			
			//Player bottom
			players[playerID].transform.position=tempPosition;
			players[playerID].transform.rotation=tempRotation;
		}



		if (playerID == Globals.ELEPHANT || playerID == Globals.ZEBRA)
		{

			Animation anim = Globals.GetChild(players[Globals.HIPPO],"driver").GetComponent<Animation>();
			anim["rocking"].speed=0.5f;

			anim["rocking"].wrapMode = WrapMode.Loop;
			// Set the current animation
			anim.Play("rocking");
		}



		yourIcon.material = icons [playerID];

		// OponentRecenter fills the opponent's from/to points. Update then walks the opponent
		// along them while mode is YOUR_SERVE.
		ballInHand (you);
		OponentRecenter ();

	}

 	

	/// <summary>
	/// The sign of x chooses forehand or backhand and steers your return sideways. Each side may
	/// hit only while the ball is still moving toward it, which stops one swing from registering
	/// twice.
	/// </summary>
	public void PaddleHit(GameObject GO, Collider collider, float x)
	{
	
		if (mode != MODE.IN_PLAY) return;

		if (GO==you)
		{
			//ball already hit
			if (ball.GetComponent<Rigidbody>().velocity.z>0.0f) return;
		}
		if (GO==oponent)
		{
			//ball already hit
			if (ball.GetComponent<Rigidbody>().velocity.z<0.0f) return;
		}


		Debug.Log(GO.name);

		if (GO==you)
		{
			// For x = 0.3, the velocity is (-3, 8, 20)·0.5 = (-1.5, 4, 10).
			ball.GetComponent<Rigidbody>().velocity = (Vector3.forward*20.0f - Vector3.left*x*10.0f*PONG + Vector3.up*8.0f)*ballSpeed;
			if (x >= 0)
			{
				yourPlayer.anims.Play("hitting_ball");
			}
			else
			{
				yourPlayer.anims.Play("backhand");
			}
			yourPlayer.SetMode(Player.MODE.HITTING_BALL, 0.5f);
		}
		else
		if (GO==oponent)
		{
			float ox = oponent.transform.position.x;
	
			// The sideways range moves against the opponent's x. At ox = 0 it is ±8.8; at ox = 2
			// it is -13.2 to 4.4.
			float rand = UnityEngine.Random.Range(-(ox+4)*2.2f,-(ox-4)*2.2f); 
			ball.GetComponent<Rigidbody>().velocity = (Vector3.forward*-20.0f - Vector3.left*rand + Vector3.up*8.0f)*ballSpeed;
		
			
			if  (ox-rand <= 0) 
			{
				oponentPlayer.anims.Play("hitting_ball");
			}
			else
			{
				oponentPlayer.anims.Play("backhand");
				
			}
			oponentPlayer.SetMode(Player.MODE.HITTING_BALL, 0.5f);
		}
		PlayAtVolume(hitball,1.0f);
		// Each hit starts a fresh bounce count for the new rally leg.
		ResetBounceCount ();
		
	}

	void ResetBounceCount()
	{
		bounceOponentSide = 0;
		bounceYourSide = 0;
	}
	
	/// <summary>
	/// Toggling first makes serves alternate. Changing mode away from IN_PLAY also stops
	/// BallHitGround from scoring again until the next serve.
	/// </summary>
	void WhoToServe()
	{
		playerToServe = 1-playerToServe;
	
		if (playerToServe == 1 )
		{
			// The opponent walks back for 2 seconds. Update then switches to OPONENT_SERVE, which
			// fires the serve 0.5 seconds later.
			SetMode(MODE.OPONENT_RECENTER,2.0f);
			ballInHand(oponent);
		}
		else
		{
			SetMode(MODE.YOUR_SERVE,2.0f);
			ballInHand(you);	
		}

	}
	void YourPoint()
	{
		// Called before the score changes, so the point text in BallHitGround, built beforehand,
		// reads the old playerToServe.
		WhoToServe ();
		scoreYou ++;
		ResetBounceCount ();
		OponentRecenter ();
	}

	void OponentPoint()
	{
		WhoToServe ();
		OponentRecenter ();
		scoreOponent ++;
		ResetBounceCount ();
	}

	/// <summary>
	/// Bounce counts for each half since the last hit, shared with BallHitGround. firstBounceTime
	/// is shared by both halves, so it holds the time of whichever half last logged its first
	/// bounce.
	/// </summary>
	int bounceOponentSide=0;
	int bounceYourSide = 0;
	bool outYourHalf = false;
	bool outOponentHalf = false;
	float firstBounceTime=0.0f;
	float lastOpX;
	/// <summary>
	/// Your player counts as at the net once z + 1 ≥ 0, which is one unit before the centre line.
	/// </summary>
	Vector3 give = new Vector3(0,0,1);

	void OponentRecenter()
	{
		oponentPlayer.from = oponent.transform.position;
		// The walk target is fixed at x = -2, z = 5, keeping the current height.
		oponentPlayer.to = new Vector3(-2.0f, oponentPlayer.from.y, 5.0f);

		Debug.Log ("RECENTER running");
		oponentPlayer.anims.CrossFade("running");

	}
		
	/// <summary>
	/// Caps the opponent's x to ±4.5 during play.
	/// </summary>
	float courtLimit = 4.5f;



	private AudioSource PlayAtVolume(AudioClip clip, float volume, float pitch=1.0f)
	{
		// Hit sounds use the first AudioSource and beeps use the second, so the object needs two
		// sources. Pitch is set on the source itself before PlayOneShot.
		AudioSource audio = gameObject.GetComponents<AudioSource>()[0];
		audio.pitch = pitch;
		audio.volume = volume;
		audio.PlayOneShot(clip);
		
		return audio;
	}
	
	
	private AudioSource PlayAtVolume2(AudioClip clip, float volume, float pitch=1.0f)
	{
		AudioSource audio = gameObject.GetComponents<AudioSource>()[1];
		audio.pitch = pitch;
		audio.volume = volume;
		audio.PlayOneShot(clip);
		
		return audio;
	}

	public void BallHitGround()
	{
		// Volume scales with impact speed; a speed of 10 gives volume 1.0.
		float sound = ball.GetComponent<Rigidbody>().velocity.magnitude*0.1f;

		PlayAtVolume (hitball, sound);

		// The sound still plays after a point, but only bounces during IN_PLAY can score.
		if (mode != MODE.IN_PLAY) return; //point already registered
	
		Vector3 ballInCourt = ball.transform.localPosition;
		float xLimit = 4.3f;
		float zLimit = 6.7f;
		// The side is taken from the sign of local z, and z = 0 counts as the opponent's half.
		bool yourSide  = ballInCourt.z<0;
		bool oponentSide = ballInCourt.z>=0;
	
		if (yourSide) 
		{
			Debug.Log ("YOU "+Time.time+"\n");
		}
		if (oponentSide)
		{
			Debug.Log ("OPONENT "+Time.time+"\n");
		}
		
		// The court is |z| ≤ 6.7 and |x| ≤ 4.3 in the ball's local space.
		bool inside = (Mathf.Abs(ballInCourt.z) <= zLimit && Mathf.Abs(ballInCourt.x) <= xLimit);
		
		if (oponentSide) 
		{
			bounceOponentSide++;
			if (bounceOponentSide ==1) 
			{
				firstBounceTime = Time.time;
			}
		}

		if (yourSide) 
		{
			bounceYourSide++;
			if (bounceYourSide == 1) 
			{
				firstBounceTime = Time.time;
			}
		}
		
		// An out bounce only sets a flag and shows text. The point is awarded on the following
		// ground contact.
		if (outYourHalf)
		{
			outYourHalf=outOponentHalf=false;
			
			YourPoint();
		}
		else
		if (outOponentHalf)
		{
			outYourHalf=outOponentHalf=false;

			OponentPoint();
		}else
		if (bounceOponentSide >=2 && oponentSide && Time.time-firstBounceTime>0.5f) 
		{
			Debug.Log ("Two bounces my side");		
			// Each point passes the serve to the other side (WhoToServe), so the text names the
			// side that serves next.
			infoText.text = "Your point! " + (playerToServe == 0 ? "My Serve" : "Your Serve");
			PlayAtVolume2 (beep, 1.0f, 1.5f);

			YourPoint();
		}else
		if (bounceYourSide >=2 && yourSide && Time.time-firstBounceTime>0.5f) 
		{
			Debug.Log ("Two bounces your side");	
			infoText.text = "My point! " + (playerToServe == 0 ? "My Serve" : "Your Serve");
			PlayAtVolume2 (beep, 1.0f, 1.0f);

	
			OponentPoint();
		}  else 
		if (yourSide && !inside) 
		{
			Debug.Log ("Out! Your half");
			outYourHalf = true;
			infoText.text = "Out! " + (playerToServe == 0 ? "My Serve" : "Your Serve");
			PlayAtVolume2 (beep, 1.0f, 1.5f);
		} 
		else
		if (oponentSide && !inside) 
		{
			Debug.Log ("Out! Oponent half");
			outOponentHalf = true;
			infoText.text = "Out! " + (playerToServe == 0 ? "My Serve" : "Your Serve");
			PlayAtVolume2 (beep, 1.0f, 1.0f);
		}
		
		UpdateScore ();
		
		// Checked on every in-play bounce. Once TO_EXIT is set, the message is not overwritten
		// again.
		if (mode != MODE.TO_EXIT)
		{
			if (scoreYou >= MAX_SCORE || scoreOponent >= MAX_SCORE)
			{
				SetMode (MODE.TO_EXIT,3.0f);
				if (scoreYou >= MAX_SCORE) 
				{
					infoText.text = "You win!";
				}
				if (scoreOponent >= MAX_SCORE)
				{
					infoText.text = "I win!";
				}
			}
		}
	}
	
	
	void ballInHand(GameObject player)
	{
		// Kinematic, so physics cannot move the ball while it rides the hand bone.
		ball.GetComponent<Rigidbody>().isKinematic = true;
		
		Transform bone = Globals.GetChild(player,"Bone_004").transform;

		Debug.Log ("Ball in hand: "+bone.name);
		// Keeps the world pose while attaching. The local offset below then places the ball, and
		// the offset differs between the two characters.
		ball.transform.SetParent(bone, true);

		if (player == oponent)
		{
			ball.transform.localPosition = new Vector3(-0.7f,0,0);
		}
		else
		{
			ball.transform.localPosition = new Vector3(-0.125f,0,0);
		}
	}
	
	void UpdateScore() {
		scoreText.text = scoreYou + " - "+scoreOponent;
	}
	
	void SetMode(MODE m, float length=2.0f) 
	{
		mode = m;
		lengthOfMode = length;
		timeOfModeStart = Time.time;
	}
	
	float ModeTime() {
		return Time.time - timeOfModeStart;
	}

	void Update () {

		// A hit animation returns to idle after 1 second.
		if (yourPlayer.mode == Player.MODE.HITTING_BALL && Time.time - yourPlayer.timeOfModeStart >1.0f )
		{
			if (yourPlayer.anims["standing_with_racket"])
			{
				yourPlayer.anims.CrossFade("standing_with_racket",0.2f);
			}

			yourPlayer.SetMode(Player.MODE.NOTHING, 0.5f);
		}

		// Skipped during recentering, so the idle crossfade does not cut into the running
		// animation.
		if (mode != MODE.YOUR_RECENTER && oponentPlayer.mode == Player.MODE.HITTING_BALL && mode != MODE.OPONENT_RECENTER && Time.time - oponentPlayer.timeOfModeStart >1.0f )
		{
			if (oponentPlayer.anims["standing_with_racket"])
			{
				oponentPlayer.anims.CrossFade("standing_with_racket",0.2f);
				Debug.Log ("Oponent->StandingWithRacket");
			}

			oponentPlayer.SetMode(Player.MODE.NOTHING, 0.5f);
		}

		if (Input.GetButtonDown("Skip") && Globals.skipLevels)
		{
			Transitions.NextRace(0);
		}

		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back"))
		{
			
			Transitions.GotoLevel(Globals.restartScreen);
			return;
		}
		
		// Process the input from the player controller
		if (Input.GetButtonDown("Jump") || Input.GetButtonDown("Fire2"))
		{
			if (mode == MODE.YOUR_SERVE)
			{
				ball.transform.SetParent(ballParent, true);
				ball.GetComponent<Rigidbody>().isKinematic = false;
				// The serve goes up and to the left: (-5, 2, 15). The ball starts 0.75 units in
				// front of you.
				ball.GetComponent<Rigidbody>().velocity =  Vector3.forward*15.0f + Vector3.up*2.0f + Vector3.right*-5.0f;
				ball.transform.position = you.transform.position + Vector3.forward*0.75f;
				infoText.text=string.Empty;
				SetMode (MODE.IN_PLAY,2.0f);
				PlayAtVolume(hitball, 1.0f,1.0f);

				yourPlayer.anims.Play("serving");

				yourPlayer.SetMode(Player.MODE.HITTING_BALL, 0.5f);
				ResetBounceCount ();
			}
			
		}
		
		// lengthOfMode is 0.5 seconds here, set when the recenter walk finishes.
		if (mode == MODE.OPONENT_SERVE && ModeTime() > lengthOfMode)
		{
			ball.transform.SetParent(ballParent, true);

			ball.GetComponent<Rigidbody>().isKinematic = false;
			ball.GetComponent<Rigidbody>().velocity = Vector3.forward*-15.0f +  Vector3.up*1.0f + Vector3.right*5.0f;
			ball.transform.position = oponent.transform.position - Vector3.forward*0.75f;
			
			infoText.text=string.Empty;
		
			SetMode (MODE.IN_PLAY,2.0f);
			oponentPlayer.anims.Play("serving");
			PlayAtVolume(hitball, 1.0f, 1.0f);

			ResetBounceCount ();
		}
		
		if (mode == MODE.OPONENT_RECENTER ||
		    mode == MODE.YOUR_SERVE || mode == MODE.TO_EXIT)
		{
			// t rises from 0 to 1 over lengthOfMode and then holds at 1, so the opponent stays at
			// the target.
			float t = Mathf.Min(1.0f, (Time.time - timeOfModeStart)/lengthOfMode );

			float op_old_x = oponent.transform.position.x;

			t = Mathf.SmoothStep(0.0f,1.0f,t);
			oponent.transform.position = Vector3.Lerp(oponentPlayer.from, oponentPlayer.to, t);

			float dirx = oponent.transform.position.x - op_old_x;

			// The yaw leans up to 45° into the motion. Moving +0.05 in a 0.02 second frame gives
			// 0.05·12/0.02 = 30, so the yaw is 240°. The tiny addend avoids dividing by a zero
			// deltaTime.
			oponent.transform.eulerAngles = new Vector3 (0,270+ 0-Mathf.Clamp(dirx*12/(Time.deltaTime+0.000001f),-45,45) ,0);

			if (mode == MODE.OPONENT_RECENTER  && t>=1.0f)
			{
				SetMode(MODE.OPONENT_SERVE,0.5f);
				oponentPlayer.anims.CrossFade("standing_with_racket");

			}		

			if (mode == MODE.YOUR_SERVE  && t>=1.0f)
			{
				oponentPlayer.anims.CrossFade("standing_with_racket");
			}		
		}
		
		if (mode == MODE.TO_EXIT) 
		{
			if  (ModeTime() > lengthOfMode) 
			{
		
				// Maps the score gap to the range 0 to 1. For example, 5–2 gives (3 + 5)/10 = 0.8,
				// 5–0 gives 1.0 and 0–5 gives 0.
				float rating = (scoreYou-scoreOponent + MAX_SCORE*1.0f)/(2*MAX_SCORE);
				Transitions.NextRace(rating);
			}
		}
	}
	

	

	
	private Vector3 lastPos;

	void FixedUpdate () 
	{
		Vector3 newPos = oponent.transform.position;
		
		if (mode == MODE.IN_PLAY) 
		{
			
			float old_x = newPos.x;

			
			// The opponent tracks the ball's x at no more than opSpeed per second. With a 0.02
			// second step, that is 0.07 per step.
			newPos.x = Mathf.Clamp(newPos.x + Mathf.Clamp(ball.transform.position.x - newPos.x,
			                                             -opSpeed*Time.fixedDeltaTime, opSpeed*Time.fixedDeltaTime),
			                        -courtLimit,courtLimit);
			oponent.transform.position = newPos;
			Vector3 ballPos = ball.transform.position;
			ballPos.y = oponent.transform.position.y;
			float dirx = oponent.transform.position.x - old_x;
			// Yaw leans with lateral motion. A 0.07 step at dt 0.02 turns the opponent 4.2° from
			// 270.
			oponent.transform.eulerAngles = new Vector3 (0,270+ 0-dirx*3000*Time.fixedDeltaTime,0);
			
			lastOpX = oponent.transform.position.x;
		}
		
		// Negated so it cancels the Vector3.left used in deltaPos, making positive input move
		// toward +x.
		float side = Input.GetAxis("Horizontal")*-1;
		float advance = Input.GetAxis("Vertical");

		float edgeSideForce = 0.0f;
		float edgeAdvForce = 0.0f;
		float rightX = 5.0f;
		float leftX = -5.0f;
		float minZ = -8.0f;
		float maxZ = 2.0f;
		bool send_ball=false;
		//edge correction
		if (you.transform.position.x <= leftX) 
		{
			edgeSideForce = -(you.transform.position.x - leftX)*1.0f;
		}
		if (you.transform.position.x >= rightX) 
		{
			edgeSideForce =  (rightX - you.transform.position.x)*1.0f;
		}
		if (you.transform.position.z <= minZ) 
		{
			edgeAdvForce = -(you.transform.position.z - minZ)*1.0f;
		}
		if (you.transform.position.z >= maxZ) 
		{
			edgeAdvForce =  (maxZ - you.transform.position.z)*1.0f;
		}

		Vector3 deltaPos = (Vector3.left*(side-edgeSideForce) + Vector3.forward*(advance+edgeAdvForce))*speed*Time.fixedDeltaTime;
		
		you.transform.position += deltaPos;
		you.transform.eulerAngles = new Vector3 (0,-side*20,0);

		// The net is bent on every step while you are within give of the centre line. It is reset
		// only on the step you leave, found by comparing with lastPos from the previous step.
		if (you.transform.position.z + give.z >= 0)
			AdjustNet();
		else
		if ((you.transform.position+give).z<0 && (lastPos+give).z>=0)
			{
			ResetNet();
		}
		
		lastPos = you.transform.position;
		
	}

	void AdjustNet()
	{
		// Splits the net into two segments, pole1 to the bend point and the bend point to pole2.
		// The bend sits one unit ahead of you.
		Vector3 bottomMid = you.transform.position + give;
		SetLine (net1, pole1.transform.position, bottomMid);
		SetLine (net2, bottomMid, pole2.transform.position);

		float fullLength = pole1.transform.position.x - pole2.transform.position.x;
		float posx = (you.transform.position - pole1.transform.position).x;
		float posx2 = (pole2.transform.position - you.transform.position).x;

		// Each texture scale is the segment's share of the x span between the poles. The second
		// segment is offset by the first segment's share, so the pattern continues across the
		// bend.
		SetTexture(net1,posx/fullLength, 0);
		SetTexture(net2,posx2/fullLength, posx/fullLength);
		
	}

	void ResetNet()
	{
		// The same split as AdjustNet, but bent at the world origin.
		Vector3 bottomMid = Vector3.zero;
		SetLine (net1, pole1.transform.position, bottomMid);
		SetLine (net2, bottomMid, pole2.transform.position);

		float fullLength = pole1.transform.position.x - pole2.transform.position.x;
		float posx = (Vector3.zero - pole1.transform.position).x;
		float posx2 = (pole2.transform.position - Vector3.zero).x;
		
		SetTexture(net1,posx/fullLength, 0);
		SetTexture(net2,posx2/fullLength, posx/fullLength);
	}

	void SetTexture(GameObject GO, float percent, float offset)
	{
		Debug.Log("Percent "+percent);
		int lengthTexture = 10;
		int widthTexture = 1;
		// The scale counts ten texture repeats over the full net length.
		GO.GetComponent<Renderer>().material.mainTextureScale = new Vector3(percent*lengthTexture, widthTexture,1);
		GO.GetComponent<Renderer>().material.mainTextureOffset = new Vector3(offset*lengthTexture,0,0); 


	}

	void SetLine(GameObject GO, Vector3 from, Vector3 to)
	{
		// rotate
		float aY = Mathf.Atan2 (to.z-from.z, to.x-from.x);
		GO.transform.eulerAngles = new Vector3 (90, 0, 180 + aY * Mathf.Rad2Deg);
		Vector3 mid = (from + to) / 2.0f;
		// The object keeps its own height and moves only horizontally to the midpoint.
		mid.y = GO.transform.position.y;
		GO.transform.position = mid;

		//Scale
		Vector3 s = GO.transform.localScale;
		Vector3 vsz = from - to;
		vsz.y = 0;
		// Horizontal length times 0.1; a 6 unit span gives an x scale of 0.6.
		s.x = vsz.magnitude*0.1f;
		GO.transform.localScale = s;
	}

}
