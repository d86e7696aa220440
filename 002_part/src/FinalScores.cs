/*
 * Plays the end-of-game tally. The chosen player walks to each of eight columns in turn and rides
 * it up by that level's score. After the eighth column, the player pushes column 8 with a force
 * set by the total. A timed state machine drives all of this: SetMode stores the mode, its
 * duration and its start time, and percentMode turns elapsed time into a 0..1 fraction. Update
 * animates the current mode and, once its time runs out, moves on to the next one. The order is
 * INTRO, then WALKING and RAISING alternating for each level, then PUSHING, WOBBLE, LAUGHING and
 * DONE; Escape or Back jumps straight to the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalScores : MonoBehaviour
{
    public Camera mainCamera;
    public Camera crocCam;

    public GameObject kingCroc;
    public GameObject[] collumns;
    GameObject you;
    public GameObject[] players;
    public Texture2D[] gameLabels;
    public AudioClip laughing;
    public AudioClip crash;
    public Text midText;

    /// <summary>
    /// Index of the column being handled; it also picks which entry of Globals.levelScores feeds
    /// the current raise.
    /// </summary>
    int currentLevel;

    float walkingTime = 0.5f;
    float raisingTime = 0.75f;
    float timeOfStartOfMode;
    float timeOfMode;
    enum MODE
    {
        INTRO,
        RAISING,
        WALKING,
        PAUSING,
        PUSHING,
        WOBBLE,
        DONE,
        LAUGHING
    }
    MODE mode;

    /// <summary>
    /// Every mode change goes through here, so percentMode and the timeout check in Update both
    /// measure from the moment of the switch.
    /// </summary>
    void SetMode(MODE m, float time)
    {
        mode = m;
        timeOfMode = time;
        timeOfStartOfMode = Time.time;
    }

    int playerID;

    void Start()
    {
        // First go
        mainCamera.enabled = true;
        crocCam.enabled = false;

        SetMode(MODE.INTRO, 1.0f);
        // playerID stays 0 unless a custom character is used.
        if (Globals.customCharacter) playerID = MainGame.YOUR_CAR;

        you = players[playerID];

        yourAnims = Globals.GetChild(you, "driver").GetComponent<Animation>();
        yourAnims["running"].wrapMode = WrapMode.Loop;
        yourAnims.CrossFade("standing");

        // Each of the eight labels shows the texture for the race run in that slot, looked up
        // through its race number.
        for (int i = 0; i < 8; i++)
        {
            GameObject label = GameObject.Find("label 1 (" + i + ")");
            int raceNumber = Globals.GetRaceNumber(Globals.races[i]);
            label.GetComponent<Renderer>().material.mainTexture = gameLabels[raceNumber];
        }

        // The swap exchanges the transforms of the giraffe and your character. It runs before
        // positionSoFar is read, so the first walk starts from your character's new place.
        if (Globals.customCharacter)
        {
            // From final scene put giraffe into your place
            int giraffe = Globals.GIRAFFE;
            Vector3 tempP = players[giraffe].transform.position;
            Quaternion tempQ = players[giraffe].transform.rotation;
            players[giraffe].transform.position = players[playerID].transform.position;
            players[giraffe].transform.rotation = players[playerID].transform.rotation;
            players[playerID].transform.position = tempP;
            players[playerID].transform.rotation = tempQ;

        }

        positionSoFar = you.transform.position.x;
        // Every one of the six players other than you loops its waving animation.
        for (int i = 0; i < 6; i++)
        {
            if (i != playerID)
            {
                Animation anims = Globals.GetChild(players[i], "driver").GetComponent<Animation>();
                anims["waving"].wrapMode = WrapMode.Loop;
                anims.Play("waving");

            }
        }

        // Set player to follow
        Camera.main.GetComponent<Follow>().owner = you;

        SaveScore();

        Globals.LoadLanguage();
    }

    /// <summary>
    /// Adds the eight level scores, rounds the hundredfold total, and stores it as the high score
    /// when it beats the old one. For example, a total of 5.237 becomes 524; with no stored value,
    /// the old score counts as 0.
    /// </summary>
    void SaveScore()
    {
        float total = 0;
        for (int level = 0; level < 8; level++)
        {
            total += Globals.levelScores[level];
        }

        int scoreInt = (int)Mathf.Floor(total * 100 + 0.5f);
        int oldHighScore = PlayerPrefs.GetInt("HighScore", 0);
        if (scoreInt > oldHighScore)
        {
            PlayerPrefs.SetInt("HighScore", scoreInt);
            Debug.Log("**** New high score " + scoreInt + " ***\n");
        }
    }

    /// <summary>
    /// Fraction of the current mode's duration that has passed, clamped to 0..1, so a mode that has
    /// run over stays at 1.
    /// </summary>
    float percentMode()
    {
        return Mathf.Clamp((Time.time - timeOfStartOfMode) / timeOfMode, 0, 1);
    }

    float scoreSoFar = 0;
    float positionSoFar;

    float heightScale = 0.48f; // How tall is tall for a block

    /// <summary>
    /// The percent compared with toppleScore is the summed score divided by this, so a total of 6
    /// gives exactly 75 and topples.
    /// </summary>
    float topScore = 8;        // How good is the top score
    float toppleScore = 75;    // Below this and king croc does not topple

    /// <summary>
    /// Rounds the total as a percentage of topScore and pushes column 8 sideways at 4.5 units up.
    /// Below 75 the force scales from 0 to 27 (for example, 50 percent gives 18); otherwise a fixed
    /// 33 is used. WOBBLE then leaves three seconds for the physics to play out.
    /// </summary>
    void AtTop()
    {
        float scoreInt = Mathf.Floor(scoreSoFar * 100 + 0.5f);
        float percent = Mathf.Floor(scoreSoFar * 100 / topScore + 0.5f);
        if (percent < toppleScore)
        {
            float force = percent * 27 / toppleScore; // Calc force to fall short of the platform
            Debug.Log("Force=" + force);
            collumns[8].GetComponent<Rigidbody>().AddForceAtPosition(Vector3.right * force, Vector3.up * 4.5f); // Just does not make it!
        }
        else
        {
            collumns[8].GetComponent<Rigidbody>().AddForceAtPosition(Vector3.right * 33, Vector3.up * 4.5f);  // Did make it
        }
        SetMode(MODE.WOBBLE, 3.0f);
    }

    /// <summary>
    /// Uses the same percent test as AtTop, so the text and sounds agree with how the column was
    /// pushed. The number shown is the rounded hundredfold total, not the percent: a total of 6.5
    /// shows 650% while the test uses 81. Only a win records that number in Globals.finalScore.
    /// </summary>
    void Result()
    {
        SetMode(MODE.LAUGHING, 3.0f);

        int scoreInt = (int)Mathf.Floor(scoreSoFar * 100 + 0.5f);
        int percent = (int)Mathf.Floor(scoreSoFar * 100 / topScore + 0.5f);
        if (percent < toppleScore)
        {
            midText.text = scoreInt + "%\n" + Globals.T("Not good enough!");

            kingCroc.GetComponent<Animation>()["laughing_sitting"].wrapMode = WrapMode.Loop;
            kingCroc.GetComponent<Animation>().CrossFade("laughing_sitting");

            GetComponent<AudioSource>().PlayOneShot(laughing);
            Globals.win = false;
        }
        else
        {
            midText.text = scoreInt + "%\n" + Globals.T("You toppled the king!");
            GetComponent<AudioSource>().PlayOneShot(crash);
            Globals.win = true;
            Globals.finalScore = scoreInt;
        }
    }

    public AudioClip dragStone;

    Animation yourAnims;

    void Update()
    {
        if (mode == MODE.RAISING)
        {
            // Each level's rise is its score clamped to 0..1, grown over the mode by percentMode.
            float percent = Mathf.Clamp(Globals.levelScores[currentLevel], 0, 1);
            float height = (scoreSoFar + percentMode() * percent) * heightScale;
            // All columns from the current one up to, but not including, the last are set to the
            // same height. The ones ahead rise together, while those already passed stay where
            // they stopped; the player rides along because WALKING parented them to the current
            // column.
            for (int i = currentLevel; i < collumns.Length - 1; i++)
            {
                if (collumns[i])
                {
                    Vector3 scale = collumns[i].transform.localScale;
                    Vector3 heightPos = collumns[i].transform.position;
                    collumns[i].transform.position = new Vector3(heightPos.x, height, heightPos.z);
                }
            }

            Vector3 pos = collumns[8].transform.position;
            float scoreInt = Mathf.Floor((scoreSoFar + percentMode() * percent) * 100 + 0.5f);
            float divScore = Mathf.Floor((scoreSoFar + percentMode() * percent) * 100 / topScore + 0.5f);

            midText.text = scoreInt + "%";
            // The colour runs from red at 0, through yellow at 50, to green at 100 percent of
            // topScore. Dividing by the larger of cosine and sine keeps one channel at full; for
            // 25, cos 0.924 and sin 0.383 give (1, 0.41, 0).
            float sc = Mathf.Cos(divScore / 100 * Mathf.PI / 2);
            float sv = Mathf.Sin(divScore / 100 * Mathf.PI / 2);
            float s2 = Mathf.Max(sc, sv);
            midText.color = new Color(sc / s2, sv / s2, 0);
        }

        if (mode == MODE.WALKING)
        {
            Vector3 pos = you.transform.position;
            // Linear move along x from where the last walk ended to the next column's x; y and z
            // are left alone.
            float xPos = positionSoFar + percentMode() * (collumns[currentLevel].transform.position.x - positionSoFar);
            you.transform.position = new Vector3(xPos, pos.y, pos.z);
        }

        if (Time.time - timeOfStartOfMode > timeOfMode)
        {
            if (mode == MODE.INTRO)
            {
                yourAnims.CrossFade("running");
                SetMode(MODE.WALKING, walkingTime);
            }
            else if (mode == MODE.WALKING)
            {
                yourAnims.CrossFade("standing");

                // Parenting here makes the player rise with the column during RAISING.
                positionSoFar = you.transform.position.x;
                you.transform.SetParent(collumns[currentLevel].transform);
                // Raise time depends only on the level's score: a score of 0.8 with raisingTime
                // 0.75 gives 0.9 seconds.
                SetMode(MODE.RAISING, 0.0f + raisingTime * 0.0f + Globals.levelScores[currentLevel] * raisingTime * 1.5f);

                GetComponent<AudioSource>().PlayOneShot(dragStone);

            }
            else if (mode == MODE.RAISING)
            {
                GetComponent<AudioSource>().Stop();
                yourAnims.CrossFade("running");

                // The total takes in the level's score only after its raise ends, so during
                // RAISING heights come from scoreSoFar plus the part of this level shown so far.
                scoreSoFar += Globals.levelScores[currentLevel];
                currentLevel++;
                Debug.Log("Level=" + currentLevel);

                // After the eighth level, control passes to the push and the view switches to
                // crocCam; the pushing clip is used only when the character has one.
                if (currentLevel >= 8)
                {
                    SetMode(MODE.PUSHING, 2.0f);
                    if (yourAnims["pushing"])
                    {
                        yourAnims["pushing"].wrapMode = WrapMode.Loop;
                        yourAnims.CrossFade("pushing");
                    }
                    mainCamera.enabled = false;
                    crocCam.enabled = true;
                }
                else
                {
                    SetMode(MODE.WALKING, walkingTime);
                }
            }
            else if (mode == MODE.PUSHING)
            {
                yourAnims.CrossFade("standing");
                AtTop();
            }
            else if (mode == MODE.WOBBLE)
            {
                Result();
            }
            else if (mode == MODE.LAUGHING)
            {
                // Result ran when WOBBLE ended, so Globals.win reflects this tally here.
                if (!Globals.win)
                {
                    Transitions.GotoLevel("king_croc_dance");
                }
                else
                {
                    Transitions.GotoLevel("crowning");
                }
                // DONE has no timeout branch, so the state machine stops here.
                SetMode(MODE.DONE, 1.0f);
            }
        }


        // Escape or Back goes straight to the next scene, chosen by Globals.win as it stands at
        // that moment.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back"))
        {
            if (!Globals.win)
            {
                Transitions.GotoLevel("king_croc_dance");
            }
            else
            {
                Transitions.GotoLevel("crowning");
            }
            SetMode(MODE.DONE, 1.0f);
        }
    }
}
