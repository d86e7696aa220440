/*
 * Runs a gymnastics round. The player runs across a mat toward flags placed one after another and
 * can somersault with Jump, while a king croc that speeds up over time chases them. Reaching a
 * flag within timeLimit counts it as completed; reaching it late, or stepping off the mat, gives a
 * red card. Three red cards, or being caught by the croc, end the round, and three seconds later
 * Transitions.NextRace receives tanh(completed / 20). Meanwhile a sequence of corner lights plays,
 * and touching the corners in order clears it and starts a new one. FixedUpdate moves the player
 * and the croc, Update handles scoring, sounds and the lights, and audio uses the second and third
 * AudioSource on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Gymnastics : MonoBehaviour
{
    GameObject yourPlayer;

    public GameObject[] corners;
    public GameObject[] players;

    public AudioClip crocKillSound;
    public GameObject kingCroc;
    
    float timeLimit = 3.0f;
    float pingPitch = 0.5f;
    float speed = 7.0f;

    enum MODE
    {
        WALKING,
        SUMMERSAULT
    };

    MODE mode = MODE.WALKING;

    public GameObject pathHolder;
    public GameObject dot;
    public GameObject flagObject;

    /// <summary>
    /// Corner indices 0..3 still to touch, in order; entries are removed from the front as they are
    /// reached.
    /// </summary>
    List<int> sequence = new List<int>();  // Index sequence
    int lengthOfSequence = 3;
    int numberOfRedCards;

    /// <summary>
    /// Entry 0 is a placeholder at the origin, and the last entry is always the current target.
    /// </summary>
    List<Vector3> destinations = new List<Vector3>(); // World positions
    float timeOfNewCircle;

    int yourID;

    public AudioClip ping;
    public AudioClip redCardSound;
    public AudioClip footstep;

    float startY;

    Animation yourAnims;

    public Text Xs;

    float timeBetweenLights = 0.5f;
    float rotationSpeed = 1;
    float crocSpeed = 1; // Getting faster
    float gymStartTime;

    // Code to play sequence

    float startTime;
    int currentLight;
    /// <summary>
    /// Last corner chosen; it carries across sequences so no corner follows itself.
    /// </summary>
    int lastLight;

    GameObject lastCircle;

    void Start()
    {
        Cursor.visible = false;

        if (Globals.customCharacter) yourID = MainGame.YOUR_CAR;

        gymStartTime = Time.time;
        yourPlayer = players[yourID];

        StartMusic.StopMusic();

        yourAnims = Globals.GetChild(yourPlayer, "driver").GetComponent<Animation>();
        yourAnims["running"].speed = 3;
        if (yourAnims["standing_gymnastics"]) yourAnims["standing_gymnastics"].wrapMode = WrapMode.Loop;
        if (yourAnims["running_with_sticks"])
        {
            yourAnims["running_with_sticks"].speed = 4;
            yourAnims["running_with_sticks"].wrapMode = WrapMode.Loop;

        }
        if (yourAnims["running"]) yourAnims.Play("running");

        lastLight = UnityEngine.Random.Range(0, 4);
        NewSequence();

        // Placeholder
        destinations.Add(new Vector3(0, 0, 0));

        // The placeholder gives AddDestination a previous point, so the first flag is placed 12
        // units from the origin.
        AddDestination();


        for (int i = 0; i < 6; i++)
        {
            if (i != yourID) players[i].SetActive(false);
        }

        if (Globals.customCharacter)
        {
            yourPlayer.transform.position = new Vector3(0, 0.74f, -2.44f);
        }


        startY = yourPlayer.transform.position.y;
        // Heavier animals get lower-pitched footsteps.
        if (yourID == Globals.ELEPHANT || yourID == Globals.RHINO || yourID == Globals.HIPPO)
        {
            footStepPitch = 0.75f;
        }

    }

    #region Croc

    /// <summary>
    /// Called each physics step, hence fixedDeltaTime. Croc speed grows by 0.03 per second from 1
    /// (2.8 after 60 seconds) for both its run animation and its movement. Within crocTriggerRadius
    /// it catches the player once, guarded by died, ends the round and sets hitCroc, which stops
    /// player movement from then on.
    /// </summary>
    void MoveCroc()
    {
        crocSpeed = 1.0f + 0.03f * (Time.time - gymStartTime);
        kingCroc.GetComponent<Animation>()["running"].speed = crocSpeed;
        Vector3 toYou = yourPlayer.transform.position - kingCroc.transform.position;
        if ( toYou.magnitude < crocTriggerRadius && !died)
        {
            GetComponents<AudioSource>()[1].pitch = 1.0f;
            GetComponents<AudioSource>()[1].PlayOneShot(crocKillSound);
            kingCroc.GetComponent<Animation>()["pushing"].wrapMode = WrapMode.Loop;
            kingCroc.GetComponent<Animation>().CrossFade("pushing");
            Debug.Log("King croc got you!");
            Died();
            hitCroc = true;
        }

        Vector3 newVel = new Vector3(toYou.x,0,toYou.z).normalized;
        // Turns the croc toward the player on the ground plane; the extra -90 degree yaw offsets
        // the model's facing, and Slerp limits how fast it turns.
        Quaternion finalRotation = Quaternion.LookRotation(newVel) * Quaternion.Euler(0, -90, 0);
        kingCroc.transform.rotation = Quaternion.Slerp(kingCroc.transform.rotation, finalRotation, Time.fixedDeltaTime * rotationSpeed);
        
        // Inside the catch radius the croc keeps turning but stops advancing.
        if (toYou.magnitude < crocTriggerRadius) return;
        kingCroc.transform.position += newVel * Time.fixedDeltaTime * crocSpeed;
    }

    float crocTriggerRadius = 2;

    #endregion

    #region Moving
    Vector3 vel;
    bool lastOnMat = true;

    void FixedUpdate()
    {
        MoveCroc();

        float hor = Input.GetAxis("Horizontal");
        float ver = Input.GetAxis("Vertical");
        float mag = Mathf.Sqrt(hor * hor + ver * ver);

        // Input is scaled back to length 1 so diagonal movement is no faster than straight
        // movement.
        if (mag > 1)
        {
            hor = hor / mag;
            ver = ver / mag;
        }
        const float rotspeed = 5;
 
        if (mode == MODE.WALKING)
        {

            if (mag < 0.1f)
            {
                if (yourAnims["standing_gymnastics"])
                {
                    yourAnims.CrossFade("standing_gymnastics");
                }
            }
            else
            {
                if (yourAnims["running_with_sticks"])
                {
                    yourAnims.CrossFade("running_with_sticks");
                }
            }
        }

        // A soft wall past 12 units pushes back by the overshoot: at x = 13, corX is -1 and
        // cancels full rightward input. The mat ends at 10, so this only limits how far the player
        // can stray.
        float corX = 0;
        float corZ = 0;

        float corPow = 1;
        float sizeX = 12;
        float sizeZ = 12;

        if (yourPlayer.transform.position.x <= -sizeX)
        {
            corX = -(yourPlayer.transform.position.x + sizeX) * corPow;
        }
        if (yourPlayer.transform.position.x >=  sizeX)
        {
            corX = ( sizeX - yourPlayer.transform.position.x) * corPow;
        }
        if (yourPlayer.transform.position.z <= -sizeZ)
        {
            corZ = -(yourPlayer.transform.position.z + sizeZ) * corPow;
        }
        if (yourPlayer.transform.position.z >= sizeZ)
        {
            corZ = (sizeZ - yourPlayer.transform.position.z) * corPow;
        }

        Vector3 thrust = new Vector3(hor+corX, 0, ver+corZ);
        // During a somersault the thrust is doubled and input no longer turns the player.
        // Otherwise any input turns the facing toward the thrust by up to rotspeed radians per
        // second, and with no input the facing is kept.
        if (mode == MODE.SUMMERSAULT)
        {
            vel =  vel * 2;
            thrust = thrust * 2;
        }
        else if (hor != 0 || ver != 0)
        {
            vel = Vector3.RotateTowards(yourPlayer.transform.forward, thrust, Time.fixedDeltaTime * rotspeed, Time.fixedDeltaTime * rotspeed);
            yourPlayer.transform.LookAt(yourPlayer.transform.position + vel, Vector3.up);

     
        }
        else
        {
            vel = Vector3.zero;
        }
        // Once the croc has caught the player, they no longer move.
        if (!hitCroc)
        {
            yourPlayer.transform.position += thrust * Time.fixedDeltaTime * speed;
        }

        // Each physics step turns the player 10 degrees about their right axis, so a full turn
        // takes 36 steps. Height follows a parabola in the angle: 180 degrees gives 180·180·2 /
        // 32400 = 2 units above startY, while 0 and 360 give none.
        if (mode == MODE.SUMMERSAULT)
        {
            int angleDt = 10;
            summerSaultAngle += angleDt;
            yourPlayer.transform.Rotate(Vector3.right, angleDt);

            // Parabolic height 
            Vector3 pos = yourPlayer.transform.position;
            float hConst = 2;
            float newY = summerSaultAngle * (360 - summerSaultAngle) * hConst / (360 * 360 / 4);
            yourPlayer.transform.position = new Vector3(pos.x, startY + newY, pos.z);

            if (summerSaultAngle > 270) // Allow time to come down 
            {
                if (yourAnims["standing_gymnastics"]) Globals.GetChild(yourPlayer, "driver").GetComponent<Animation>().CrossFade("standing_gymnastics");
            }
            // Reaching 360 degrees returns to walking and puts the player back at exactly startY.
            if (summerSaultAngle >= 360)
            {
                mode = MODE.WALKING;
                yourPlayer.transform.position = new Vector3(pos.x, startY, pos.z);
            }
        }
    }

    void Summersault()
    {
        mode = MODE.SUMMERSAULT;
        Globals.GetChild(yourPlayer, "driver").GetComponent<Animation>().CrossFade("driving");

        summerSaultAngle = 0;
    }
    #endregion

    #region Path

    /// <summary>
    /// Destroys the dots and flags under pathHolder. The flag added afterwards by AddDestination is
    /// not among the children visited here.
    /// </summary>
    void ClearPath()
    {
        foreach (Transform child in pathHolder.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Places dots every 2 percent of the way from A to B, starting one step past A, all under
    /// pathHolder so ClearPath removes them.
    /// </summary>
    void AddPath(Vector3 A, Vector3 B)
    {
        float dt = 0.02f;
        for (float f = dt; f <= 1.0; f += dt)
        {
            GameObject aDot = Instantiate(dot);
            aDot.transform.position = Vector3.Lerp(A, B, f);
            aDot.transform.SetParent(pathHolder.transform);
        }
    }
    #endregion

    #region Cards
    /// <summary>
    /// Does nothing once the round has ended. Otherwise it adds an X to the display and plays the
    /// card sound at half pitch, and the third card ends the round.
    /// </summary>
    void ShowRedCards()
    {
        if (died) return;
        numberOfRedCards++;
        Xs.text += " X";
        GetComponents<AudioSource>()[1].pitch = 0.5f;
        GetComponents<AudioSource>()[1].PlayOneShot(redCardSound);

        if (numberOfRedCards >= 3 && !died)
        {
            Died();
        }
    }
    float finalScore;
    int completed;
    int total;

    /// <summary>
    /// Score is tanh of completed flags over 20, so 10 flags give about 0.46 and 20 give about
    /// 0.76, approaching 1.
    /// </summary>
    void Died()
    {
        finalScore = (float)Math.Tanh(completed / 20.0f);
        died = true;
        diedStartTime = Time.time;
    }
    #endregion

    #region Sequence

    /// <summary>
    /// Builds lengthOfSequence lights, each 1 to 3 steps round from the previous one modulo 4, so
    /// the same corner never lights twice in a row; from 2, a step of 3 gives 1.
    /// </summary>
    void NewSequence()
    {
        sequence.Clear();
        for (int i = 0; i < lengthOfSequence; i++)
        {
            sequence.Add(lastLight = (lastLight + UnityEngine.Random.Range(1, 4)) % 4);
        }
        ShowSequence();
    }

    void ShowSequence()
    {
        startTime = Time.time;
        currentLight = 0;
    }


    /// <summary>
    /// Tries 16 headings 22.5 degrees apart, starting from a random one. It adds the first point 12
    /// units away that lies within 9 of the centre on both axes and more than 6 from the croc. If
    /// none fits, nothing is added, no flag is made, and the previous destination stays the target;
    /// tooLate is cleared either way.
    /// </summary>
    void AddDestination()
    {
        float size = 9;
        float dist = 12;
        int headingCount = 16;
        

        // Angle from last one
        float a = UnityEngine.Random.Range(0, headingCount) * 2 * Mathf.PI / headingCount;

        for (int i = 0; i < headingCount; i++)
        {

            Vector3 newDest = destinations[destinations.Count - 1] + dist * new Vector3(Mathf.Cos(a),0,Mathf.Sin(a));
            newDest.y = 0.01f;
            if (Mathf.Abs(newDest.x) < size && Mathf.Abs(newDest.z) < size)
            {
                if ((newDest - kingCroc.transform.position).magnitude > 6)
                {
                    destinations.Add(newDest);
                    break;
                }
            }
            a += 2 * Mathf.PI / headingCount;
        }

        // Allow for (0,0,0) and the inital destination.
        if (destinations.Count > 1)
        {
            GameObject newCircle = Instantiate(flagObject);
            newCircle.transform.SetParent(pathHolder.transform);
            newCircle.transform.position = destinations[destinations.Count - 1];
            timeOfNewCircle = Time.time;

            lastCircle = newCircle;
        }

        tooLate = false;
    }

    float diedStartTime;
    bool tooLate;
    bool died;
    bool hitCroc;

    #endregion

    int summerSaultAngle;

    float lastTimeOfClip = 0;

    const float firstFootStep  = 0.1f;
    const float secondFootStep = 0.6f;

    bool useFootsteps = true;
    float footStepPitch = 1.0f;

    void Update()
    {

        // Waits three seconds after the round ends before handing on the score; the early return
        // skips every other check meanwhile.
        if (died && Time.time - diedStartTime > 3f)
        {
            Transitions.NextRace(finalScore);
            return;
        }
        // The mat spans ±10 on x and z; a red card is given only on the frame the player steps
        // off, tracked by lastOnMat.
        if (yourPlayer.transform.position.x < -10 || yourPlayer.transform.position.x >  10 ||
            yourPlayer.transform.position.z < -10 || yourPlayer.transform.position.z >  10)
        {
            if (lastOnMat == true)
            {
                Debug.Log("LEFT MAT=" + yourPlayer.transform.position);
                ShowRedCards();
            }
            lastOnMat = false;
        }
        else
        {
            lastOnMat = true;
        }

        // Footsteps
        if (useFootsteps && mode == MODE.WALKING)
        {
            float n = 0;

            // Without the running_with_sticks clip the player runs with the "running" clip.
            n = (yourAnims["running_with_sticks"] ? yourAnims["running_with_sticks"] : yourAnims["running"]).normalizedTime % 1;
            // A footstep sounds when the clip's looped time passes 0.1 or 0.6. Comparing with the
            // previous frame's value catches each crossing once, even after the time wraps past 1,
            // and the pitch varies by up to 0.1 either way.
            if ((n >= firstFootStep && lastTimeOfClip < firstFootStep) ||
                (n >= secondFootStep && lastTimeOfClip < secondFootStep))
            {
                GetComponents<AudioSource>()[2].pitch = footStepPitch + UnityEngine.Random.Range(-1.0f, 1.0f) * 0.1f;
                GetComponents<AudioSource>()[2].PlayOneShot(footstep);
            }
            lastTimeOfClip = n;
        }

        // The first flag has no time limit because this needs more than two destinations; each
        // later flag turns red once when timeLimit passes.
        if (Time.time - timeOfNewCircle > timeLimit && !tooLate && destinations.Count > 2 && !died)
        {
            lastCircle.GetComponent<Renderer>().material.color = Color.red;
            GetComponents<AudioSource>()[1].pitch = 1;
            GetComponents<AudioSource>()[1].PlayOneShot(redCardSound);
            Debug.Log("Too Late");

            tooLate = true;
            Debug.Log("timeLimit=" + timeLimit);
        }
        // Reaching within 1 unit of the target scores it and places the next one. Each flag raises
        // the ping a semitone, so twelve flags double it from 0.5 to 1.
        if (Vector3.Distance(yourPlayer.transform.position, destinations[destinations.Count-1]) < 1)
        {
            ClearPath();

            if (tooLate)
            {
                ShowRedCards();
            }
            else
            {
                GetComponents<AudioSource>()[1].pitch = tooLate ? 0.5f : pingPitch;
                GetComponents<AudioSource>()[1].PlayOneShot(ping);
                completed++;
            }
            total++;
            pingPitch *= Mathf.Pow(2, 1.0f / 12); // Up a semitone
            AddDestination();
        }

        // Play sequence
        if (currentLight < sequence.Count && Time.time - startTime > timeBetweenLights * currentLight)
        {
            for (int i = 0; i < 4; i++)
            {
                corners[i].GetComponent<Renderer>().material.color = Color.gray;
                corners[i].transform.localScale = Vector3.one * 0.2f;
            }
            corners[sequence[currentLight]].GetComponent<Renderer>().material.color = Color.yellow;
            corners[sequence[currentLight]].transform.localScale = Vector3.one * 0.5f;

            currentLight++;
        }

        if (Input.GetButtonDown("Jump") && mode != MODE.SUMMERSAULT) Summersault();

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back"))
        {
            Transitions.GotoLevel(Globals.restartScreen);
        }

        if (Input.GetButtonDown("Skip") && Globals.skipLevels)
        {
            Transitions.NextRace(0);
        }

        // Only the first remaining corner is accepted. An emptied sequence is refilled at once, so
        // sequence[0] is valid for every corner checked.
        for (int i = 0; i < 4; i++)
        {
            if (Vector3.Distance(yourPlayer.transform.position, corners[i].transform.position) < 3)
            {
                if (sequence[0] == i)
                {
                    sequence.RemoveAt(0);
                    Debug.Log("FOUND");
                }
                if (sequence.Count == 0)  //Won - next step
                {
                    NewSequence();

                }
            }
        }

    }
}
