/*
 * Runs a three-round pole vault for your player. FixedUpdate moves the vaulter by velX and velY
 * and steps through the vault. In RUNNING, vertical input tilts the pole until its tip plants;
 * BENDING and JUMPING aim the pole at the planted point while SetBend turns the shrinking distance
 * into a bend that launches and then releases the vaulter; FALLING lets horizontal input spin them
 * until landing. Update plays footsteps, marks the round failed if the cross beam falls or is
 * passed underneath, and past x 60 records the result and either fades to Reset or ends the event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoleVault : MonoBehaviour {

    public GameObject[] players;
    
    public Text stars;

    public FadeToBlack fadeToBlack;


    GameObject yourPlayer;

    enum MODE
    {
        STARTING,
        RUNNING,
        JUMPING,
        SNAP_POLE,
        BENDING,
        FALLING,
        LANDING,
        RUNNING_FINAL,
    }

    GameObject oponent;

    MODE mode = MODE.RUNNING;

    public GameObject polePivot;
    public GameObject pole;
    public AudioClip faultSound, ping;

    public Text roundsText;
    public AudioClip footstep;
    public GameObject crossBeam;

    public Camera maincamera;
    public Text centerText;
    public GameObject[] rightPoleHolder;

    int score = 0;

    float velX = 8f;
    float velY;
    const float firstFootStep = 0.1f;
    const float secondFootStep = 0.6f;

    float floorY;

    public float wScale = .02f;

    float grav = 1f;

    bool hasPole = true;

    bool fadingOut=false;

    bool[] pass = new bool[3];

    public GameObject endOfPole;
    public GameObject bentEndOfPole;
    /// <summary>
    /// Pivot-to-tip lengths of the straight and the fully bent pole, measured once in Start.
    /// SetBend uses them as the 0% and 100% ends of the bend.
    /// </summary>
    float bentDistance, straightDistance;

    Animation yourAnims;

    int yourID = 0;

    int round = 0;

    public static PoleVault instance;

    Vector3 originalPolePosition;
    Quaternion originalPoleRotation;
    Transform originalPoleParent;

    Vector3 originalBeamPosition;
    Quaternion originalBeamRotation;

    bool inMat = false;

    /// <summary>
    /// The point where the pole's line meets y = 0, fixed when the pole plants. The pole is then
    /// aimed at it and bends as the pivot closes in.
    /// </summary>
    Vector3 poleOnGround;

    float startTimeOfMode;

    bool failed;

    float lastTimeOfClip;

    Vector3 yourLastPosition;

    void Start()
    {
        Cursor.visible = false;
        Debug.Log("START");
        instance = this;
        StartMusic.StopMusic();
        
        if (Globals.customCharacter)
        {
            yourID = MainGame.YOUR_CAR;
        }


        yourPlayer = players[yourID];
        polePivot = Globals.GetChild(yourPlayer, "pole stick");
        pole = Globals.GetChild(polePivot, "pole vault");
        endOfPole = Globals.GetChild(polePivot, "end");
        bentEndOfPole = Globals.GetChild(polePivot, "bent end");

        // The starting tilt is random between -60 and -80 degrees. It is saved next, so every
        // round restarts at this same tilt.
        float poleAngle = Random.Range(-80f, -60f);
        polePivot.transform.localEulerAngles = new Vector3(0, -90, poleAngle);

        originalPolePosition = polePivot.transform.localPosition;
        originalPoleRotation = polePivot.transform.localRotation;
        originalPoleParent = polePivot.transform.parent;

        originalBeamPosition = crossBeam.transform.position;
        originalBeamRotation = crossBeam.transform.rotation;

        oponent = players[3];
        yourAnims = Globals.GetChild(yourPlayer, "driver").GetComponent<Animation>();


        if (yourAnims["running_with_pole"])
        {
            yourAnims.Play("running_with_pole");
            yourAnims["running_with_pole"].speed = 4;
            yourAnims["running_with_pole"].wrapMode = UnityEngine.WrapMode.Loop;
        }
        yourAnims["running"].speed = 4;
        yourAnims["running"].wrapMode = UnityEngine.WrapMode.Loop;

        straightDistance = Vector3.Distance(polePivot.transform.position, endOfPole.transform.position);
        bentDistance = Vector3.Distance(polePivot.transform.position, bentEndOfPole.transform.position);

        for (int i = 0; i < 6; i++)
        {
            if (i != yourID)
            {

                GameObject p = players[i];
                Animation anims = Globals.GetChild(p, "driver").GetComponent<Animation>();
                anims["rocking"].wrapMode = UnityEngine.WrapMode.Loop;
                anims.Play("rocking");
                Globals.GetChild(p,"pole stick").SetActive(false);

            }
        }

        // With a custom character, your player and the giraffe swap positions and rotations, and
        // the camera follows your player.
        if (Globals.customCharacter)
        {
            int giraffe = Globals.GIRAFFE;
            Vector3 pos = players[giraffe].transform.position;
            Quaternion rot = players[giraffe].transform.rotation;

            players[giraffe].transform.position = players[yourID].transform.position;
            players[giraffe].transform.rotation = players[yourID].transform.rotation;

            players[yourID].transform.position = pos;
            players[yourID].transform.rotation = rot;

            maincamera.GetComponent<PoleFollow>().owner = yourPlayer;
        }

        floorY = yourPlayer.transform.position.y;

        Globals.LoadLanguage();
    }

    float GetPoleDistance()
    {
        return Vector3.Distance(polePivot.transform.position, poleOnGround);
    }

    /// <summary>
    /// Runs after the fade between rounds with round already advanced. The label therefore shows
    /// the new round (round 1 gives "2/3"), and the beam is set to that round's holder height plus
    /// 0.367.
    /// </summary>
    void Reset()
    {

        fadingOut = false;
        fadeToBlack.FadeUp(() => { });

        failed = false;
        hasPole = true;

        mode = MODE.RUNNING;

        roundsText.text = (round+1) + "/3";
        centerText.text = string.Empty;
        if (yourAnims["running_with_pole"])
        {
            yourAnims.Play("running_with_pole");
        }


        velX = 8;
        velY = 0;

        yourPlayer.transform.position = new Vector3(-11, .74f, 3.2f);
        yourPlayer.transform.eulerAngles = new Vector3(0, 90, 0);

        polePivot.transform.SetParent(originalPoleParent);

        polePivot.transform.localPosition = originalPolePosition;
        polePivot.transform.localRotation = originalPoleRotation;

        maincamera.GetComponent<PoleFollow>().owner = yourPlayer;

        crossBeam.transform.position = originalBeamPosition;
        crossBeam.transform.position = new Vector3(crossBeam.transform.position.x, rightPoleHolder[round].transform.position.y + .367f, crossBeam.transform.position.z);
        
        crossBeam.transform.rotation = originalBeamRotation;
        crossBeam.GetComponent<Rigidbody>().velocity = Vector3.zero;


    }

    /// <summary>
    /// The length check before Substring stops short names from throwing. A collider named with the
    /// Fighter prefix puts the vaulter on the mat, where FixedUpdate pushes velY up instead of
    /// applying gravity.
    /// </summary>
    public void HitMat(Collision c)
    {
        string n = c.collider.name;
        if (n.Length > 7 && n.Substring(0, 7) == "Fighter")
        {
            inMat = true;
            Debug.Log("Hit mat");
        }
    }

    public void LeaveMat(Collision c)
    {
        string n = c.collider.name;
        if (n.Length > 7 && n.Substring(0, 7) == "Fighter")
        {
            inMat = false;
            Debug.Log("Leave mat");
        }
    }

    /// <summary>
    /// Bend is 0% at the straight length and 100% at the bent length. With straight 4, bent 3 and a
    /// current distance of 3.5, bend is 50%, which both shapes the mesh and drives the phase
    /// changes below.
    /// </summary>
    void SetBend()
    {
        float distance = GetPoleDistance();
        float bendPercent = ((straightDistance - distance) / (straightDistance - bentDistance)) * 100;
        pole.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, bendPercent);

        // Launches at half bend: velY becomes 0.8 × velX and velX halves, so a velX of 8 gives an
        // upward 6.4 and a forward 4. Gravity stays off while the pole straightens.
        if (mode == MODE.BENDING && bendPercent >= 50)
        {
            mode = MODE.JUMPING;
            velY = (velX / 2.5f) * 2;
            velX = (velX / 4f) * 2;
            grav = 0;
        }

        // Once the pole is straight again it is detached keeping its world pose, and the vaulter
        // falls with gravity 10.
        if (mode == MODE.JUMPING && bendPercent <= 0)
        {
            polePivot.transform.SetParent(null, true);

            mode = MODE.FALLING;
            grav = 10;

            if (yourAnims["hands_up"])
            {
                yourAnims["hands_up"].wrapMode = UnityEngine.WrapMode.Loop;
                yourAnims.CrossFade("hands_up");
            }
        }
    }

    void SetMode(MODE m)
    {
        mode = m;
        startTimeOfMode = Time.time;
    }

    void FixedUpdate()
    {


        // Move player
        if (!inMat)
        {
            // Off the mat gravity lowers velY; on the mat velY gains 50 per second, which bounces
            // the vaulter.
            velY -= Time.fixedDeltaTime * grav;
        }
        else
        {
            const float bounceForce = 50;
            velY += Time.fixedDeltaTime * bounceForce;
        }

        Vector3 lastPos = yourPlayer.transform.position;
        // The vertical step is clamped so the position never drops below floorY, while x always
        // advances by velX.
        Vector3 delta = new Vector3(Time.fixedDeltaTime * velX, Mathf.Max(floorY, lastPos.y + Time.fixedDeltaTime * velY) - lastPos.y, 0);
        lastPos += delta;
        yourPlayer.transform.position = lastPos;

        if (velY < 0)
        {
            if (lastPos.y < floorY + 0.1f)
            {
                velY = 0;
               

            }

        }

        float v = Input.GetAxis("Vertical");
        float h = Input.GetAxis("Horizontal");

        if (mode == MODE.JUMPING || mode == MODE.BENDING)
        {
            // Aims the pole at the planted point. Atan2 gives the angle from +x in degrees, and
            // subtracting 90 turns it into the pivot's local z tilt.
            Vector3 pivotToGround = poleOnGround - polePivot.transform.position;
            float a = Mathf.Atan2(pivotToGround.y, pivotToGround.x) * (180 / Mathf.PI);
            polePivot.transform.localEulerAngles = new Vector3(0, -90, a - 90);

            SetBend();



        }

        const float spinSpeed = 200;

        if (mode == MODE.FALLING)
        {
            // Horizontal input spins the vaulter at up to 200 degrees per second. The lerp then
            // eases the rotation, at a rate of 3 per second, toward a pose facing world back with
            // its up opposite this step's motion.
            yourPlayer.transform.Rotate(Vector3.right, h * Time.fixedDeltaTime * spinSpeed);

            Quaternion rotToTrack = Quaternion.LookRotation(Vector3.back,delta * -1);
            Quaternion slowRot = Quaternion.Lerp(yourPlayer.transform.rotation,
                rotToTrack , Time.fixedDeltaTime * 3f);
            yourPlayer.transform.rotation = slowRot;

            // Below y 0.8 the vaulter is set upright facing +x and runs again. Setting hasPole
            // false makes the footstep timing use the plain running clip.
            if (yourPlayer.transform.position.y < .8f)
            {
                yourPlayer.transform.eulerAngles = new Vector3(0, 90, 0);

                mode = MODE.LANDING;
                yourAnims.CrossFade("running");
                hasPole = false;
            }
        }

        
        const float RotSpeed = 20;
        if (mode == MODE.RUNNING)
        {
            // Input tilts the pole at 20 degrees per second. Positive input stops once the local z
            // angle reaches 350, and negative input stops once the tip is at or below y 0.
            if (v < 0 || polePivot.transform.localEulerAngles.z < 350)
            {
                if (v > 0 || endOfPole.transform.position.y > 0)
                {
                    polePivot.transform.Rotate(Vector3.forward, v * Time.fixedDeltaTime * RotSpeed);
                }
            }
            // The pole plants when its tip drops below ground, or when the tip is past x 39 with
            // the tilt under 270. A tip still above ground is moved to y -0.1 so the pivot-to-tip
            // line points downward.
            if (endOfPole.transform.position.y < 0 || (endOfPole.transform.position.x > 39 && polePivot.transform.localEulerAngles.z < 270))
            {
                Debug.Log("Bending " + polePivot.transform.localEulerAngles);

                if (endOfPole.transform.position.y >= 0)
                {
                    endOfPole.transform.position = new Vector3(endOfPole.transform.position.x, -.1f, endOfPole.transform.position.z);
                }

                mode = MODE.BENDING;

                Vector3 pivotToTip = endOfPole.transform.position - polePivot.transform.position;

                // Intersects the pivot-to-tip line with y = 0. A pivot at (0, 2) and a tip at (3,
                // -1) give direction (3, -3) and scale 2 / -3, so the ground point is (2, 0).
                poleOnGround = polePivot.transform.position - (polePivot.transform.position.y / (pivotToTip.y)) * pivotToTip;

                GameObject g = GameObject.CreatePrimitive(PrimitiveType.Cube);
                g.transform.localScale = Vector3.one * .1f;
                g.transform.position = poleOnGround;

            }
            else
            {
                pole.GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 0);
            }
        }
    }

    void Jump()
    {

    }

    void SetStars()
    {
        string s = string.Empty;
        for (int round = 0; round < 3; round++)
        {
            if (pass[round])
            {
                s += "★ ";
            }
            else
            {
                s += "    ";
            }
        }
        Debug.Log("stars=" + s);
        stars.text = s;
    }

    void Update()
    {
        if (mode == MODE.RUNNING || mode == MODE.LANDING)
        {
            float time = 0;
            if (hasPole)
            {
                if (yourAnims["running_with_pole"])
                {
                    time = yourAnims["running_with_pole"].normalizedTime % 1;
                }
            }
            else
            {
                time = yourAnims["running"].normalizedTime % 1;
            }

            if (yourPlayer.transform.position.y < 1)
            {
                // A footstep sounds when the run-cycle fraction crosses 0.1 or 0.6 since the last
                // frame, but only while below height 1. It plays on the second AudioSource with
                // pitch varied up to 10% either way.
                if ((time >= firstFootStep && lastTimeOfClip < firstFootStep) || (time >= secondFootStep && lastTimeOfClip < secondFootStep))
                {
                    GetComponents<AudioSource>()[1].pitch = 1 + Random.Range(-1f, 1f) * .1f;
                    GetComponents<AudioSource>()[1].PlayOneShot(footstep);
                }
            }

            lastTimeOfClip = time;
        }
        
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back"))
        {
            Transitions.GotoLevel(Globals.restartScreen);
        }

        if (Input.GetButtonDown("Skip") && Globals.skipLevels)
        {
            Transitions.NextRace(0f);
        }

        if (!failed)
        {

            if (crossBeam.transform.position.y < 2f)
            {
                failed = true;
                centerText.text = Globals.T("Failed!");
                GetComponent<AudioSource>().PlayOneShot(faultSound);
            }

            // Passing the beam's x between the last frame and this one while below its height is a
            // failure. yourLastPosition is updated only after both checks.
            if (yourPlayer.transform.position.x > crossBeam.transform.position.x && yourLastPosition.x <= crossBeam.transform.position.x)
            {
                if (yourPlayer.transform.position.y < crossBeam.transform.position.y)
                {

                    failed = true;
                    centerText.text = Globals.T("Failed!");
                    GetComponent<AudioSource>().PlayOneShot(faultSound);
                }
            }
        }
        yourLastPosition = yourPlayer.transform.position;

        // Past x 60 the round ends. fadingOut keeps this block from repeating until Reset clears
        // it.
        if (yourPlayer.transform.position.x > 60 && !fadingOut)
        {
            if (!failed)
            {
                score++;
                GetComponent<AudioSource>().PlayOneShot(ping);

            }

            pass[round] = !failed;
            SetStars();

            if (round == 2)
            {
                // The final score is the fraction of clean rounds; two clean rounds give 0.667.
                float realScore = score *1f/ 3;
                fadingOut = true;
                Transitions.NextRace(realScore);
            }
            else
            {
                round++;
                fadingOut = true;
                fadeToBlack.FadeDown(2,()=>
                {
                    Reset();
                });

            }


        }


    }
}
