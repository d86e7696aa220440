/*
 * Runs a trampoline minigame in which the chosen character bounces under its own gravity and
 * velocity integration in FixedUpdate, while the player turns it around three axes. Full turns are
 * counted between landings by watching the up, right and forward axes flip against their values at
 * the last landing. SetLights turns these counts into turns per axis and lights the two target
 * signs, and SetSigns pays the bonus and picks new targets whenever a new jump above height 6 has
 * been counted. The other five characters' holding animation follows the bounce height, and Update
 * ends the level after more than 33 such jumps.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trampolining : MonoBehaviour {
    enum ORIENT { UPRIGHT, UPSIDE_DOWN };
    enum MODE { JUMPING, CRASHED };

    public GameObject sky;
    public GameObject[] players;
    GameObject you;
    int playerID;

    public GameObject trampoline;

    public Text scoreText, jumpText;
    public AudioClip boing, ping;

    public Material[] turn_mat;

    public GameObject sign1, sign2;
    /// <summary>
    /// Target turn shown on each sign: 0, 1 and 2 index turn_mat, the colour arrays and the
    /// rotation, spin and twist order used in SetLights.
    /// </summary>
    int turn1id=0, turn2id=0;
    Color[] signColorsGreyed = new Color[] { new Color(0.5f, 0, 0), new Color(0, 0.5f, 0), new Color(0.5f, 0.5f, 0) };
    Color[] signColors = new Color[] { Color.red, Color.green, Color.yellow };

    /// <summary>
    /// properJumps counts rises through height 6; lastProperJump is its value when the signs were
    /// last refreshed, so SetSigns can tell whether a new jump arrived.
    /// </summary>
    int properJumps, lastProperJump;

    float lastY;
    int score = 0, jumps = 0;
    
    GameObject stars;

    int totalNumberOfRotations=0, totalNumberOfSpins=0, totalNumberOfTwists=0;
    int numberOfRotations = 0, numberOfTwists = 0, numberOfSpins = 0;


    /// <summary>
    /// Flip state of the up, right and forward axes, checked against startUp, startRight and
    /// startForward.
    /// </summary>
    ORIENT orient = ORIENT.UPRIGHT, orient2 = ORIENT.UPRIGHT, orient3 = ORIENT.UPRIGHT;
    Animation yourAnim;
    float turnSpeed = 1f;
    float gravity = 10f;
    Vector3 velocity = Vector3.up * 5f;
    /// <summary>
    /// Bounce factor from the previous landing, half of which carries into the next bounce.
    /// </summary>
    float lastUpy = 1f;

    Vector3 startUp = Vector3.up, startRight=Vector3.left, startForward=Vector3.forward;

    /// <summary>
    /// Whether each sign's target turn has been done during the current bounce.
    /// </summary>
    bool found1 = false, found2 = false;
    float timeOfStars;

    /// <summary>
    /// With no new jump it only greys the signs. Otherwise it adds 10 points when either sign was
    /// met and 15 when both were, then picks one target for both signs: 0 for jumps 0 to 2, 1 for 3
    /// to 5, 2 for 6 to 8, a change on even counts from 9 to 20, and a change every time from 21
    /// on.
    /// </summary>
    void SetSigns() {
        Material[] mats1 = sign1.GetComponent<Renderer>().materials;
        Material[] mats2 = sign2.GetComponent<Renderer>().materials;
        
        if (lastProperJump == properJumps) {
            mats1[1].color = signColorsGreyed[turn1id];
            mats2[1].color = signColorsGreyed[turn2id];
        }
        else {
            int bonus = (found1 || found2 ? 10 : 0) + (found1 && found2 ? 5 : 0);
            score += bonus;
            found1 = found2 = false;
            Debug.Log("Proper jumps=" + properJumps);
            if (properJumps < 3) {
                turn1id = turn2id = 0;
            }
            else if (properJumps < 6) {
                turn1id = turn2id = 1;
            }
            else if (properJumps < 9) {
                turn1id = turn2id = 2;
            }
            else if (properJumps < 21) {
                if (properJumps % 2 == 0) {
                    // Adding 1 or 2 before the modulo always moves to a different target: from 2
                    // it gives (2 + 1 + 0) % 3 = 0 or (2 + 1 + 1) % 3 = 1.
                    turn1id = turn2id = (turn1id + 1 + Random.Range(0, 2)) % 3;
                }
            }
            else {
                turn1id = turn2id = (turn1id + 1 + Random.Range(0, 2)) % 3;
            }
            mats1[1] = turn_mat[turn1id];
            mats2[1] = turn_mat[turn2id];

            mats1[1].color = signColorsGreyed[turn1id];
            mats2[1].color = signColorsGreyed[turn2id];

            sign1.GetComponent<Renderer>().materials = mats1;
            sign2.GetComponent<Renderer>().materials = mats2;

            lastProperJump = properJumps;
        }
    }


    /// <summary>
    /// Without a custom character playerID stays 0. With one, the chosen character swaps place with
    /// the hippo, and the other five are frozen at speed 0 in their holding pose so FixedUpdate can
    /// drive the frame by height.
    /// </summary>
    void Start() {
        Cursor.visible = false;

        if (Globals.customCharacter) {
            playerID = MainGame.YOUR_CAR;
        }

        you = players[playerID];
        stars = Globals.GetChild(you, "stars");

        StartMusic.StopMusic();
        yourAnim = Globals.GetChild(you, "driver").GetComponent<Animation>();

        if (Globals.customCharacter) {
            int hippo = Globals.HIPPO;
            Vector3 temp = players[hippo].transform.position;
            Quaternion tempR = players[hippo].transform.rotation;

            players[hippo].transform.position = players[playerID].transform.position;
            players[hippo].transform.rotation = players[playerID].transform.rotation;
            players[playerID].transform.position = temp;
            players[playerID].transform.rotation = tempR;
        }
        for (int i = 0; i < 6; i++) {
            if (i != playerID) {
                Animation anim = Globals.GetChild(players[i], "driver").GetComponent<Animation>();
                if (anim["holding_trampoline"]) {
                    anim["holding_trampoline"].speed = 0;
                    anim.Play("holding_trampoline");
                }
            }
        }

        SetSigns();
    }

    /// <summary>
    /// A turn about one body axis flips the other two tracked axes, so each turn bumps two counters
    /// and the half-sums recover turns per axis. For example rotations 1, spins 1 and twists 0 give
    /// needed counts of 1, 0 and 0. Each sign then claims one unit of its target, so two signs with
    /// the same target need two such turns.
    /// </summary>
    void SetLights() {
        bool have1 = found1;
        bool have2 = found2;
        found1 = found2 = false;

        int numberOfRotationsNeeded = Mathf.Max(0, (numberOfRotations + numberOfSpins - numberOfTwists) / 2);
        int numberOfSpinsNeeded = Mathf.Max(0, (numberOfRotations - numberOfSpins + numberOfTwists) / 2);
        int numberOfTwistsNeeded = Mathf.Max(0, (-numberOfRotations + numberOfSpins + numberOfTwists) / 2);
        int[] nSet = new int[] { numberOfRotationsNeeded, numberOfSpinsNeeded, numberOfTwistsNeeded };

        for (int i = 0; i < 3; i++) {
            if (!found1) {
                if (nSet[i] > 0) {
                    if (turn1id == i) {
                        found1 = true;
                        nSet[i]--;
                    }
                }
            }
        }
        for (int i = 0; i < 3; i++) {
            if (!found2) {
                if (nSet[i] > 0) {
                    if (turn2id == i) {
                        found2 = true;
                        nSet[i]--;
                    }
                }
            }
        }

        if (found1) {
            sign1.GetComponent<Renderer>().materials[1].color = signColors[turn1id];
        }
        if (found2) {
            sign2.GetComponent<Renderer>().materials[1].color = signColors[turn2id];
        }

        // Pings only when more signs are lit than on the last tick, at pitch 1 when sign1 is newly
        // lit and 1.5 otherwise.
        if ((found1?1:0) + (found2?1:0) > (have1?1:0)+(have2?1:0)) {
            if (found1 && !have1) {
                GetComponents<AudioSource>()[1].pitch = 1f;
            }
            else {
                GetComponents<AudioSource>()[1].pitch = 1.5f;
            }
            GetComponents<AudioSource>()[1].PlayOneShot(ping);
        }
    }

    void FixedUpdate() {
        if (Time.time - timeOfStars > 3 && stars) {
            stars.SetActive(false);
        }
        
        Vector3 F = you.transform.up;
        Vector3 R = you.transform.right;
        Vector3 B = you.transform.forward;
        velocity += (Vector3.down * gravity) * Time.fixedDeltaTime;
        // An axis counts as flipped once it is within 90 degrees of the reverse of its reference,
        // and one turn is counted when it comes back within 90 degrees of the reference.
        float TOLERANCE = 90;

        if (orient == ORIENT.UPRIGHT) {
            if (Vector3.Angle(F, startUp * -1) < TOLERANCE) {
                orient = ORIENT.UPSIDE_DOWN;
            }
        }
        else if (orient == ORIENT.UPSIDE_DOWN) {
            if (Vector3.Angle(F, startUp) < TOLERANCE) {
                orient = ORIENT.UPRIGHT;
                numberOfRotations++;
            }
        }

        if (orient2 == ORIENT.UPRIGHT) {
            if (Vector3.Angle(R, startRight * -1) < TOLERANCE) {
                orient2 = ORIENT.UPSIDE_DOWN;
            }
        }
        else if (orient2 == ORIENT.UPSIDE_DOWN) {
            if (Vector3.Angle(R, startRight) < TOLERANCE) {
                orient2 = ORIENT.UPRIGHT;
                numberOfTwists++;
            }
        }

        if (orient3 == ORIENT.UPRIGHT) {
            if (Vector3.Angle(B, startForward * -1) < TOLERANCE) {
                orient3 = ORIENT.UPSIDE_DOWN;
            }
        }
        else if (orient3 == ORIENT.UPSIDE_DOWN) {
            if (Vector3.Angle(B, startForward) < TOLERANCE) {
                orient3 = ORIENT.UPRIGHT;
                numberOfSpins++;
            }
        }

        SetLights();
        // Height 2 maps to 0 and height 9 to 1, driving both the player's jump animation and the
        // helpers' holding animation.
        float normalizedTime = (you.transform.position.y - 2) / 7;
        if (yourAnim["jumping"]) {
            yourAnim["jumping"].normalizedTime = normalizedTime;
        }

        for (int i = 0; i < 6; i++) {
            if (i != playerID) {
                Animation anim = Globals.GetChild(players[i], "driver").GetComponent<Animation>();
                if (anim["holding_trampoline"]) {
                    anim["holding_trampoline"].normalizedTime = normalizedTime;
                }
            }
        }


        // A proper jump is counted once per upward crossing of height 6.
        if (you.transform.position.y > 6 && lastY <= 6) {
            properJumps++;
        }
        lastY = you.transform.position.y;
        // Below 2 while falling counts as the landing, once per bounce. Landing upside down shows
        // stars for 3 seconds.
        if (you.transform.position.y < 2 && velocity.y < 0) {
            if (F.y < 0) {
                
                if (stars) {
                    stars.SetActive(true);
                }
                timeOfStars = Time.time;
            }
            float soundSlowDown = 0.5f;
            F.x *= soundSlowDown;
            F.z *= soundSlowDown;

            jumps++;
            F.x = 0;
            F.z = 0;
            // The new bounce factor adds half the last one to how upright the character is,
            // clamped to 0.5 to 1.25. Last 1 with upright 0.8 gives 1.3, clamped to 1.25 for a
            // launch speed of 10; landing upside down falls back to 0.5.
            F.y = Mathf.Max(0.5f, Mathf.Min(1.25f, lastUpy * 0.5f + F.y));
            GetComponent<AudioSource>().volume = F.y;
            GetComponent<AudioSource>().PlayOneShot(boing);
            // F.y is already at least 0.5 here, so turning speed for the next bounce equals the
            // bounce factor.
            turnSpeed = Mathf.Max(0.25f, Mathf.Abs(F.y));
            velocity = F * 8;
            lastUpy = F.y;

            // The new axes become the reference for counting turns on this bounce, so all three
            // orientations start upright again.
            startUp = you.transform.up;
            startRight = you.transform.right;
            startForward = you.transform.forward;


            Debug.Log(numberOfRotations+" "+numberOfSpins+" "+numberOfTwists);
            numberOfRotations = 0;
            numberOfTwists = 0;
            numberOfSpins = 0;
            orient = orient2 = orient3 = ORIENT.UPRIGHT;

            if (yourAnim["jumping"]) {
                yourAnim.CrossFade("jumping");
            }

            // The found flags still hold the last tick's SetLights result, so the bonus reflects
            // the bounce just finished even though the counters were cleared.
            SetSigns();
        }

        // Trampoline dent grows as the character drops below 3: height 2 gives weight 170 and
        // height 3 gives 0.
        trampoline.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, (3 - you.transform.position.y) * 170);

        you.transform.position += velocity * Time.fixedDeltaTime;

        float Vertical = Input.GetAxis("Vertical");
        float Horizontal = Input.GetAxis("Horizontal");
        float Axis3 = Input.GetAxis("Axis3");
        // At full stick deflection the character turns 400 degrees per second times the bounce's
        // turnSpeed.
        float turnspeed = 400 * turnSpeed;

        bool IsSteering = true;

        if (IsSteering) {
            you.transform.Rotate(Vector3.left, Vertical * Time.fixedDeltaTime * turnspeed);
            you.transform.Rotate(Vector3.forward, Horizontal * Time.fixedDeltaTime * turnspeed);
            you.transform.Rotate(Vector3.up, -Axis3 * Time.fixedDeltaTime * turnspeed);
        }
        else {
            you.transform.RotateAround(you.transform.position, Vector3.right, Vertical * Time.fixedDeltaTime * turnspeed);
            you.transform.RotateAround(you.transform.position, Vector3.back, Horizontal * Time.fixedDeltaTime * turnspeed);
            you.transform.RotateAround(you.transform.position, Vector3.up, -Axis3 * Time.fixedDeltaTime * turnspeed);
        }


        // A pull of 20 degrees per second toward facing 180 degrees around the vertical axis,
        // which input has to overcome to keep a turn going.
        you.transform.rotation = Quaternion.RotateTowards(you.transform.rotation, Quaternion.Euler(0, 180, 0), Time.fixedDeltaTime * 20);

    }

    void LateUpdate() {
        // The sky's vertical offset follows how far the camera is tilted toward world forward, and
        // its horizontal offset drifts slowly.
        float xRotAmount = -Vector3.Dot(Camera.main.transform.up, Vector3.forward) * 1;
		sky.GetComponent<Renderer>().material.mainTextureOffset = new Vector3(sky.GetComponent<Renderer>().material.mainTextureOffset.x-Time.deltaTime * 0.003f,  xRotAmount);
    }

    int MAX_JUMPS = 33;

    void Update() {
        Camera.main.transform.LookAt(you.transform.position, Vector3.up);

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
            Transitions.GotoLevel(Globals.restartScreen);
            return;
        }

        if (Input.GetButtonDown("Skip") && Globals.skipLevels) {
            Transitions.NextRace(0);
        }

        scoreText.text = "" + score;
        jumpText.text = "Jumps " + jumps;

        // The extra increment makes SetSigns count the last jump's bonus. Score comes only from
        // bonuses of at most 15 per jump, so rank is the share earned, e.g. 255 over 15 × 35 gives
        // about 0.49.
        if (properJumps > MAX_JUMPS) {
            properJumps++;
            SetSigns();
            float rank = score / (15f * properJumps);
            Transitions.NextRace(rank);
        }
    }
}
