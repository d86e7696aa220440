/*
 * Runs the downhill round. Start picks the controlled animal, enables following and camera
 * tracking for it alone, and Setup lays out 40 alternating gates, gems and ramps plus trees along
 * the slope. FixedUpdate steers the rigidbody on youBall from horizontal input through velX, tilts
 * the skis and turns the animal along its path; it does nothing once inSnowball is set. Update
 * scores gates crossed between two frames, and GotDiamond adds gem points. Passing 10 units beyond
 * the finish flag ends the race with score/30 as the result.
 */
using UnityEngine;
using System.Collections.Generic;
using SolreDex.FighterAnimals.Hardware; 

using UnityEngine.UI; 

public class Skiing : MonoBehaviour {

    public GameObject[] players;
    private GameObject you;

    public GameObject ramp;

    private float accelX;

    private float velX;

    public Text timeText;
	public AudioClip ping;

    public Camera maincamera;

    public GameObject flagPair;

    public  GameObject[] trees;
  

    public GameObject ski1;

    public GameObject ski2;

    public GameObject[] snowball;

    public GameObject diamond;

    public GameObject endFlag;


    struct Flag {
        public GameObject go;
        public bool passedThrough;
    }

    List<Flag> flags = new List<Flag>();

    public GameObject slope;

    public Vector3 slopeVector;

	/// <summary>
	/// Index into players for the controlled animal: the elephant's unless a custom character is chosen.
	/// </summary>
	private int playerID = Globals.ELEPHANT;

	private float slopeAngle = Mathf.PI/6;

	private float speed = 5.0f;

	private float friction = 0.99f;

    public static Skiing instance;

    public bool inSnowball = false;
    public GameObject youBall;

    public Text scoreText;

    private float accelFactor = 2f;

		void Start () {
		Cursor.visible = false;

		if (Globals.customCharacter) {

			playerID = MainGame.YOUR_CAR;
		}
        StartMusic.StopMusic();

        you = players[playerID];


        instance = this;

        // Unit vector down a 30 degree slope, (0, -0.5, -0.866); course positions are this vector
        // times a distance.
        slopeVector = new Vector3(0,-Mathf.Sin(slopeAngle),-Mathf.Cos(slopeAngle));


        yourAnims = Globals.GetChild(you,"driver").GetComponent<Animation>();
		if (yourAnims["skiing"]) {
			yourAnims["skiing"].wrapMode = WrapMode.Loop;
			yourAnims.Play("skiing");
		}


		if (Globals.customCharacter) {
			int elephant = Globals.ELEPHANT;
			var position1 = players[elephant].transform.position;
			var rotation1 = players[elephant].transform.rotation;
			players[elephant].transform.position = players[playerID].transform.position;
			players[elephant].transform.rotation = players[playerID].transform.rotation;
			players[playerID].transform.position = position1;
			players[playerID].transform.rotation = rotation1;
		}

		// Only the first six players are touched: the controlled one gets FollowAll enabled and
		// set up, and the others have it turned off.
		for (int i=0;i<6;i++) {
			players[i].GetComponent<FollowAll>().enabled = (i==playerID);
			if (i==playerID)
				players[i].GetComponent<FollowAll>().Setup();
		}



		maincamera.GetComponent<SkiCameraFollow>().fighter1 = players[playerID];

		if (Globals.customCharacter) {
			ski1 = Globals.GetChild(you,"ski.L");
			ski2 = Globals.GetChild(you,"ski.R");
		}

        Setup();
    }

    void Setup() {
        float dist = -10.0f;

        int slotCount = 40;

        float lastX = 0;
        float thisX = 0;

        int treeTries = 700;

        int numDiamond = 0;

        float scale = 4f;

        float max = 3f;
        // Even slots are gates, odd slots alternate between a diamond (i mod 4 = 1) and a ramp (i
        // mod 4 = 3), and slot 39 is the finish flag. Slots lie 8 to 11 units apart.
        for (int i=0;i<slotCount;i++) {
            string type = "";
            dist += Random.Range(8f,11f);

            GameObject obj = null;
            if (i==slotCount-1) {
                
            finishFlag = obj = Instantiate(endFlag);
            } else  if (i%2==1) {
                if (i % 4 == 3) {
                    obj = Instantiate(ramp);
                    type = "ramp";
                }
                else {
                    type = "diamond";
                    obj = Instantiate(diamond);numDiamond++;
                }
            } else {
                obj = Instantiate(flagPair);
                // A gate's x extends the last shift, doubled, and is clamped to ±3: thisX 1 after
                // lastX 0 gives 3.
                thisX = Mathf.Clamp(thisX + (thisX-lastX)*2,-max,max);
            }
            // After each odd slot a random sideways step of up to ±4 is added. midAdjust shifts
            // the range toward the centre when x is within 1 of the ±3 edge: at x 2.5 the range
            // becomes -1.5 to 0.5, times 4.
            if (i%2==1) {
                lastX = thisX;
                float midAdjust = 0;
                if (thisX-1 < -max) {
                    midAdjust = -(thisX-1 + max);
                } else if (thisX+1 > max) {
                    midAdjust = -(thisX+1 - max);
                }
                thisX = Mathf.Clamp(thisX + Random.Range(-1+midAdjust,1+midAdjust)*scale,-max,max);
            }

            obj.transform.position = 1*slopeVector*dist + Vector3.right*thisX;

            if (i==slotCount-1) {
                obj.transform.localScale = Vector3.one*0.3f;
                obj.transform.position = obj.transform.position + Vector3.up*2;
            }
            else if (i%2==1) {
                if (type=="diamond") {
                    obj.transform.localScale = Vector3.one*4;
					obj.transform.position = obj.transform.position + Vector3.up*1;
                }
                if (type == "ramp") {
                    obj.transform.position = obj.transform.position + Vector3.up*-.5f;
                }
            } else if (i%2==0) {
                Flag flag;
                flag.go = obj;
                flag.passedThrough = false;
                flags.Add(flag);
            }
        }
        
        dist = 0;
        
        dist = 0;
       
        // Of 700 tries, only those with |x| over 5 place a tree, so the centre lane stays clear;
        // distance advances only when a tree is placed.
        for (int i=0;i<treeTries;i++) {
            float xval = Random.Range(-20f,20f);
            if (Mathf.Abs(xval)> 5) {
            dist += Random.Range(0.5f,1);
			int which = Random.Range(0,trees.Length); 
			GameObject tree = Instantiate(trees[which]); 
            tree.name = "tree";
            float treeheight = 1.5f;
            tree.transform.position = slopeVector*dist + Vector3.right*xval + Vector3.up*1.5f*treeheight;
            tree.transform.localScale = Vector3.one * 0.4f * treeheight;
            tree.transform.eulerAngles = new Vector3(-90,0,-90);
            }
        }
    }

    /// <summary>
    /// Finds the child named Player Croc under the hit snowman and starts its run.
    /// </summary>
    public void HitSnowman(GameObject snowman) {
        GameObject crocGO = Globals.GetChild(snowman,"Player Croc");
        Croc croc = crocGO.GetComponent<Croc>();
        croc.StartRunning();
    }
	
	void FixedUpdate () {
	
	float x = Input.GetAxis("Horizontal");

	float radius = 12;

        if (inSnowball) {
            return;
        }

        Rigidbody rbody = youBall.GetComponent<Rigidbody>();



        // Both the ball's real velocity and the intended direction force2 are measured as angles
        // from straight up, and the smaller angle tilts both skis.
        Vector3 velocity = rbody.velocity;

        
        var force2 = ((velX)*Vector3.right + slopeVector).normalized*1.5f*speed*Time.fixedDeltaTime;

        var intendedAngle = Mathf.Atan2(Mathf.Sqrt(force2.z*force2.z+force2.x*force2.x),force2.y)*Mathf.Rad2Deg;
        var velocityAngle = Mathf.Atan2(Mathf.Sqrt(velocity.z*velocity.z+velocity.x*velocity.x),velocity.y)*Mathf.Rad2Deg;

        var rot = Mathf.Min(intendedAngle,velocityAngle);

        ski1.transform.localEulerAngles = new Vector3(85+rot,-90,90);
        ski2.transform.localEulerAngles = new Vector3(85+rot,-90,90);

        // theta is the heading in the ground plane, 0 along +z. The forces push sideways by the
        // sine of twice theta and damp x velocity by cos² theta and z velocity by sin² theta.
        var theta = Mathf.Atan2(force2.x,force2.z);

        you.transform.LookAt(you.transform.position + Vector3.Scale(force2,new Vector3(1,0,1)), Vector3.up);

        rbody.AddForce(-Mathf.Sin(2*theta)*Vector3.right*15);
		rbody.AddForce(Mathf.Cos(theta)*Mathf.Cos(theta) * Vector3.left * 2 * rbody.velocity.x);
        rbody.AddForce(Mathf.Sin(theta)*Mathf.Sin(theta) * Vector3.back * 2 * rbody.velocity.z);

		// Input sets the sideways acceleration, but beyond ±12 in x it is replaced by a pull back
		// proportional to the overshoot: at x 13 it is -1.
		accelX = (x*accelFactor);
        
        if (you.transform.position.x <= -radius) {
            accelX = -(you.transform.position.x + radius)*1;
        }
        if (you.transform.position.x >= radius) {
            accelX = -(you.transform.position.x - radius)*1;
        }

        velX += accelX*Time.fixedDeltaTime;


        // Friction of 0.99 per physics step decays velX, so steering must be held to keep it.
        velX *= friction;
    }

	Vector3 lastPos;

	int score = 0;
		private Animation yourAnims;

    private GameObject finishFlag;

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) { 
            Transitions.GotoLevel(Globals.restartScreen);
        }

        if (Input.GetButtonDown("Jump") && yourAnims["jump"]) {
			yourAnims.Play("jump");
		}
		if (Input.GetButtonDown("Skip")) {
			if (Globals.skipLevels) { // quickly go through for the demo
				Transitions.NextRace(0);
			}
		}
        timeText.text = ""+Mathf.Floor(Time.timeSinceLevelLoad);

        // The course runs toward -z, so 10 below the flag's z means past it. The 20 gates and 10
        // gems give at most 30 points, so 24 points gives 0.8.
        if (you.transform.position.z < finishFlag.transform.position.z-10) {

            float percentage = Mathf.Clamp(score/30f,0,1); // if they scored all 30 we make it 100%

            Transitions.NextRace(percentage); 
        }

        
        Vector3 pos = you.transform.position;
        foreach (Flag flag in flags) {

            Vector3 gopos = flag.go.transform.position;

            Vector3 pos1a = flag.go.transform.GetChild(0).position;
            Vector3 pos1b = flag.go.transform.GetChild(1).position;

            // A gate counts when z crosses its z from above between frames and x lies between its
            // two children's x values, with child 0 the upper bound.
            if (lastPos.z > gopos.z && pos.z <= gopos.z && pos.x < pos1a.x && pos.x > pos1b.x) {
                Debug.Log("Through flag");
                flag.go.transform.GetChild(0).GetComponent<Renderer>().materials[0].color = Color.green;
                flag.go.transform.GetChild(1).GetComponent<Renderer>().materials[0].color = Color.green;
                score++;

                scoreText.text = ""+score;
                GetComponent<AudioSource>().PlayOneShot(ping);

            }
        }

        lastPos = you.transform.position;
    }
	public void GotDiamond() {

				score++;
				
				scoreText.text = ""+score;
				GetComponent<AudioSource>().PlayOneShot(ping);
	}
  
}
