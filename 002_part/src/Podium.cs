/*
 * Runs the results scene after a race. Start places each finishing car on its podium spot and
 * fills the score rows from Globals.scoreOrder. Update then drives the camera as a small state
 * machine: it pulls this camera back, shows the scores window, and then swings between two pivot
 * animations every four seconds. Clicks are raycast through the GUI camera; pressing plays a click
 * and releasing performs the action, and Escape, Back or Start return to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Podium : MonoBehaviour
{
    public GameObject cameraPivot;
    public Camera myCamera;
    public GameObject[] cars;
    public Camera guiCamera;
    public GameObject leftGUI;
    public AudioClip clickSound;
    public GameObject scoresWindow;
    public Texture2D[] numbers;
    public GameObject[] scoreInfo;

    enum MODE
    {
        PAN_BACK, PAUSE, PAN_RIGHT, PAN_LEFT,
    }

    MODE mode = MODE.PAN_BACK;
    float startTime, lengthOfMode;
    /// <summary>
    /// Podium spots by finishing slot: slots 0–2 are first to third, with first raised by 1. Slots
    /// 3–5 repeat that layout shifted offsetP2 along x. offsetP2 is a const, so it can be used
    /// before its declaration.
    /// </summary>
    Vector3[] PodiumPos = new Vector3[] { new Vector3(0f, 1.0f, 3f),
        new Vector3(2.7f, 0f, 3f),
        new Vector3(-2.7f, 0f, 3f),
        new Vector3(offsetP2, 1f, 3f),
        new Vector3(offsetP2 + 2.7f, 0f, 3f),
        new Vector3(offsetP2 - 2.7f, 0f, 3f)
    };
    const float offsetP2 = 10.6896f;

    SteamStatsAndAchievements stats;

    string T(string n)
    {
        return Globals.T(n);
    }

    void SetupAvatars()
    {

        // Covers six cars, and each needs a Pointer child holding a face whose renderer has a
        // second material. A negative player index hides the pointer instead of showing a number.
        for (int i = 0; i < 6; i++)
        {
            GameObject plane = cars[i].transform.Find("Pointer").gameObject;
            GameObject face = plane.transform.Find("face").gameObject;

            int id = Globals.animalToPlayer[i];

            if (id >= 0)
            {
                face.GetComponent<Renderer>().materials[1].mainTexture = numbers[id];
            }
            else {
                plane.SetActive(false);
            }
        }

    }

    void Start()
    {
        // Hides the scores window 100 units down. Update raises it by the same amount once the
        // pull-back ends, and Close Button lowers it again.
        scoresWindow.transform.Translate(0f, -100f, 0f);
        Globals.LoadLanguage();

        // Index 0 is filler so that places[i + 1] labels slot i; for example, slot 0 reads "1st".
        string[] places = new string[] { "0th", T("1st"), T("2nd"), T("3rd"), T("4th"), T("5th"), T("6th") };
        for (int i = 0; i < 6; i++)
        {
            int car_id = Globals.scoreOrder[i].carNumber;

            GameObject.Find("PlayerInfo" + (i + 1)).transform.localPosition = new Vector3(-6f, 13f - 2f * i, 5f);


            if (car_id >= 0)
            {
                GameObject.Find("icon" + car_id).transform.localPosition = new Vector3(-7.7f, 13f - 2f * i, 0f);
                GameObject.Find("icon" + car_id).transform.localScale = Vector3.one * 1.8f;

                cars[car_id].SetActive(true);
                cars[car_id].transform.position = PodiumPos[i];

                scoreInfo[i].GetComponent<TextMesh>().text = places[i + 1] + " ...... " + Globals.scoreOrder[i].score;

                // Fourth to sixth hold the driving pose frozen at its midpoint, and Update rocks
                // it from there.
                if (i >= 3)
                {
                    Globals.GetChild(cars[car_id], "driver").GetComponent<Animation>().Play("driving", PlayMode.StopAll);
                    Globals.GetChild(cars[car_id], "driver").GetComponent<Animation>()["driving"].normalizedTime = .5f;
                    Globals.GetChild(cars[car_id], "driver").GetComponent<Animation>()["driving"].speed = 0;
                }
                else
                {
                    Globals.GetChild(cars[car_id], "driver").GetComponent<Animation>()["cheering2"].speed = 1.25f;
                }
            }
        }

        MainGame.AlignGUI(guiCamera, leftGUI, null, 10);

        SetupAvatars();

        stats = FindObjectOfType<SteamStatsAndAchievements>();
        stats.completedARace = true;

        // Flags a movie unlock once combined points pass the first movie threshold, or when every
        // movie is already unlocked.
        if ((Globals.totalPoints + Globals.pointsLastSession) > Movies.points[0] || Movies.unlockedAll)
            stats.unlockedAMovie = true;
    }

    void Back()
    {
        Application.LoadLevel("TitleScreen");
    }

    void Update()
    {
        MainGame.AlignGUI(guiCamera, leftGUI, null, 10);

        for (int i = 3; i < 6; i++)
        {
            int car_id = Globals.scoreOrder[i].carNumber;
            if (car_id >= 0)
            {
                // Swings each frozen pose 0.1 either side of 0.5, with a phase offset of 2.1 per
                // slot so the three cars move out of step.
                Globals.GetChild(cars[car_id], "driver").GetComponent<Animation>()["driving"].normalizedTime = .5f + Mathf.Sin(Time.time * 5 + i * 2.1f) * .1f;
            }
        }

        if (mode == MODE.PAN_BACK)
        {
            // This script sits on a camera, which backs away at one unit per second until its
            // local z reaches -7.
            if (GetComponent<Camera>().transform.localPosition.z > -7)
            {
                GetComponent<Camera>().transform.Translate(Time.deltaTime * Vector3.back);
            }
            else
            {
                mode = MODE.PAUSE;
                lengthOfMode = 3;
                startTime = Time.time;
                scoresWindow.transform.Translate(0f, 100f, 0f);
            }
        }

        // PAUSE and PAN_LEFT share this branch, so after the 3 s pause, and after each 4 s
        // PAN_LEFT, the left animation plays and the mode becomes PAN_RIGHT. The next branch
        // switches it back, so the swing repeats indefinitely.
        if (mode == MODE.PAUSE || mode == MODE.PAN_LEFT)
        {
            if (Time.time - startTime > lengthOfMode)
            {
                cameraPivot.GetComponent<Animation>().Play("PodiumCameraLeft");
                mode = MODE.PAN_RIGHT;
                lengthOfMode = 4;
                startTime = Time.time;
            }
        }
        if (mode == MODE.PAN_RIGHT)
        {
            if (Time.time - startTime > lengthOfMode)
            {
                cameraPivot.GetComponent<Animation>().Play("PodiumCameraRight");
                mode = MODE.PAN_LEFT;
                lengthOfMode = 4;
                startTime = Time.time;
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonDown("Back") || Input.GetButtonDown("Start"))
        {
            Back();
        }

        // Pressing only plays the click sound. The action happens on release below, checked with a
        // fresh raycast.
        if (Input.GetButtonDown("Click"))
        {
            Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject objectHit = hit.collider.gameObject;
                string n = objectHit.name;
                if (n == "backButton" || n == "Close Button")
                {
                    GetComponent<AudioSource>().PlayOneShot(clickSound);
                }
            }
        }

        if (Input.GetButtonUp("Click"))
        {
            Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject objectHit = hit.collider.gameObject;
                string n = objectHit.name;
                if (n == "backButton")
                {
                    Back();
                }
                if (n == "Close Button")
                {
                    scoresWindow.transform.Translate(0f, -100f, 0f);
                }
            }
        }
    }
}
