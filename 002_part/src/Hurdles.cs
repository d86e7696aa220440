/*
 * Runs a hurdle race in which the player's animal moves along x, jumps and sidesteps, and is
 * scored by how few obstacles it touches. Start picks and places the character and loops idle
 * animations on the others. FixedUpdate moves it each physics step from velX, velY and the
 * vertical axis. Update steps the mode machine: STARTING for two seconds, then RUNNING, JUMPING on
 * a button, and back to RUNNING on landing. HitObject, called from outside with collisions, raises
 * hitThing, and EndLevel turns that count into the rating passed to Transitions.NextRace.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Hurdles : MonoBehaviour {
    public GameObject[] players;
    public AudioClip footstep;
    public Text scoreText;

    enum MODE {STARTING, RUNNING, JUMPING, GETTING_UP};

    // Local vars
    GameObject yourPlayer;
    GameObject oponent;
    /// <summary>
    /// Vertical move per physics step, not per second: FixedUpdate lowers it by fixedDeltaTime*grav
    /// and then adds it straight to y.
    /// </summary>
    float velY;
    float velX = 8f;
    float grav = 1f;
    /// <summary>
    /// Ground height, taken from the player's y in Start; FixedUpdate never lets y drop below it.
    /// </summary>
    float floorY;
    float sideSpeed = 10f;
    MODE mode = MODE.STARTING;
    float startTimeOfMode;
    public GameObject multiHurdle;
    public GameObject endFlag;
    Animation yourAnims;

    public static Hurdles instance;
    int yourID;

    /// <summary>
    /// Count of scoring obstacles touched, shown by updateScore and used to lower the rating in
    /// EndLevel.
    /// </summary>
    int hitThing;
    public AudioClip redCardSound;
    public Camera maincamera;

    void SetMode(MODE m) {
        mode = m;
        startTimeOfMode = Time.time;
    }
    void updateScore() {
        scoreText.text=""+hitThing;
    }

    /// <summary>
    /// Every rigidbody object already passed to HitObject, scoring or not, so each body is handled
    /// at most once.
    /// </summary>
    List <GameObject> hitObjects = new List<GameObject>();
    // Use this for initialization
    void Start () {
        instance = this;
        StartMusic.StopMusic();
        Cursor.visible = false;
        Debug.Log("START");
        // Only with a custom character is yourID taken from MainGame.YOUR_CAR; otherwise it stays
        // 0.
        if(Globals.customCharacter) {
            yourID = MainGame.YOUR_CAR;
        }
        yourPlayer=players[yourID];
        oponent=players[3];

        yourAnims = Globals.GetChild(yourPlayer,"driver").GetComponent<Animation>();
        // The clips are checked first because a character may lack start_race or running; running
        // loops at 4x speed.
        if(yourAnims["start_race"]) {
            yourAnims["start_race"].wrapMode = WrapMode.Loop;
        }
        if(yourAnims["running"]) {
            yourAnims["running"].wrapMode = WrapMode.Loop;
            yourAnims["running"].speed = 4f;
        }
        if(yourAnims["start_race"]) {
            yourAnims.Play("start_race");
        }
        // Expects at least six players, each with a driver child holding a rocking clip; every
        // player but yours loops it.
        for(int a=0; a<6; a++) {
            if(a!=yourID) {
                GameObject g = players[a];
                Animation anims = Globals.GetChild(g,"driver").GetComponent<Animation>();
                anims["rocking"].wrapMode = WrapMode.Loop;
                anims.Play("rocking");
            }
        }
        // Swaps transforms so your custom character stands where the giraffe was and the giraffe
        // takes your former spot.
        if(Globals.customCharacter) {
            int giraffe = Globals.GIRAFFE;
            Vector3 p = players[giraffe].transform.position;
            Quaternion r = players[giraffe].transform.rotation;
            players[giraffe].transform.position = players[yourID].transform.position;
            players[giraffe].transform.rotation = players[yourID].transform.rotation;
            players[yourID].transform.position = p;
            players[yourID].transform.rotation = r;
        }
        if(Globals.customCharacter) {
            maincamera.GetComponent<Follow>().owner=yourPlayer;        
        }

        // Read after the swap, so the floor is the height of the spot yourPlayer now stands on.
        floorY = yourPlayer.transform.position.y;

        SetMode(MODE.STARTING);

        Setup();
    }
    void Setup() {
    }
    void FixedUpdate() {
        float ah = Input.GetAxis("Vertical");

        velY -= Time.fixedDeltaTime*grav;

        Vector3 p = yourPlayer.transform.position;
	float dif = 0f;
        // No forward motion while STARTING; at velX 8 and a 0.02 s step the player moves 0.16
        // units per step.
        if(mode!=MODE.STARTING) {
            dif = Time.fixedDeltaTime*velX;
        }
        // Clamping y at floorY leaves velY alone, so on the ground it keeps growing more negative
        // until a jump sets it to 0.25.
        p = new Vector3(p.x+dif,Mathf.Max(floorY,p.y + velY), p.z);

        if(Mathf.Abs(ah)>0.01f) {
            if(mode==MODE.RUNNING || mode==MODE.JUMPING) {
                // Sidestep along z only while RUNNING or JUMPING, kept between -0.7 and 9.
                p += ah*Time.fixedDeltaTime*sideSpeed*Vector3.forward;
                p = new Vector3(p.x, p.y, Mathf.Clamp(p.z, -0.7f, 9f));
            }
        }

        Vector3 old = yourPlayer.transform.position;
        // The look target keeps the old height and goes only a third of the way to the new z, so
        // sidestepping turns the body partly without tilting it.
        Vector3 lookat = new Vector3(p.x, old.y, Mathf.Lerp(old.z, p.z, 0.333f));
        yourPlayer.transform.LookAt(lookat, Vector3.up);

        yourPlayer.transform.position = p;
    }

    void EndLevel() {
        float maxHits=20f;
        // Five hits give (20-5)/20 = 0.75; twenty or more give 0.
        float rating = Mathf.Clamp((maxHits - hitThing)/maxHits, 0f, 1f);
        Transitions.NextRace(rating);
    }

    public void HitObject(Collision collision) {
        Debug.Log("HitObject");
        GameObject bodyHit = collision.rigidbody.gameObject;
        for(int a=0; a<hitObjects.Count; a++) {
            if(hitObjects[a]==bodyHit) {
                Debug.Log("Already hit "+bodyHit.name);
                return;
            }

        }
        hitObjects.Add(bodyHit);
        // Only names starting with hurdle, kingcroc or porcupine score; other bodies are logged
        // but still stored in hitObjects.
        if(bodyHit.name.Substring(0, 6)=="hurdle") {
            Debug.Log("hurdle");
            hitThing++;
            GetComponent<AudioSource>().PlayOneShot(redCardSound);
            updateScore();
        } 
        else if(
                (bodyHit.name.Substring(0,8)=="kingcroc") ||
                (bodyHit.name.Substring(0,9)=="porcupine")
                ) {
            hitThing++;
            GetComponent<AudioSource>().PlayOneShot(redCardSound);
            updateScore();
        }
        else {
            Debug.Log("**Hit "+bodyHit.name);
        }
    }
    const float firstFootStep = 0.1f;
    const float secondFootStep = 0.6f;
    float lastTimeOfClip;
    void Update () {
        if(mode==MODE.RUNNING) {
            // Phase of the running clip within one loop; a footstep plays, at a pitch between 0.9
            // and 1.1, when the last frame's phase was below 0.1 or 0.6 and this frame's is at or
            // above it.
            float t = yourAnims["running"].normalizedTime%1f;
            if((t>=firstFootStep && lastTimeOfClip<firstFootStep) || (t>=secondFootStep && lastTimeOfClip<secondFootStep)) {
                GetComponents<AudioSource>()[1].pitch=1f+Random.Range(-1f,1f)*0.1f;
                GetComponents<AudioSource>()[1].PlayOneShot(footstep);
            }
        }
        // Updated every frame, even outside RUNNING.
        lastTimeOfClip = yourAnims["running"].normalizedTime%1f;
        // The level ends once the player is more than 10 units past the end flag.
        if(yourPlayer.transform.position.x > endFlag.transform.position.x+10f) {
            EndLevel();
        }
        if(mode==MODE.STARTING && Time.time-startTimeOfMode>2f) {
            SetMode(MODE.RUNNING);
            yourAnims.CrossFade("running");
        }
        // Because velY stays negative on the ground, this runs every frame while grounded and
        // keeps resetting RUNNING and its start time. The footstep plays only when coming from
        // another mode.
        if(velY<0f && mode!=MODE.STARTING) {
            if(yourPlayer.transform.position.y < 0.9f){
                if(mode!=MODE.RUNNING) {
                    GetComponents<AudioSource>()[1].PlayOneShot(footstep);
                }
                SetMode(MODE.RUNNING);
                yourAnims.CrossFade("running");
            }
        }

        
        // A jump is also allowed in STARTING, which leaves that mode and so starts forward motion
        // early.
        if(Input.GetButtonDown("Jump") || Input.GetButtonDown("Fire2")) {
            if(mode!=MODE.JUMPING) {
                // At a 0.02 s step the first rise is 0.23, shrinking by 0.02 each step, so the
                // jump peaks about 1.4 units up.
                velY=0.25f;
                SetMode(MODE.JUMPING);
                GetComponents<AudioSource>()[2].pitch = 1f+0.1f*Random.Range(-1f,1f);
                GetComponents<AudioSource>()[2].Play();
                if(yourAnims["jump_over"]) {
                    yourAnims.CrossFade("jump_over");
                }
            }
        }
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
            Transitions.GotoLevel(Globals.restartScreen);
        }
	if(Input.GetButtonDown("Skip") && Globals.skipLevels) {
		// Skipping passes a rating of 0.
		Transitions.NextRace(0);
	}
    }
}
