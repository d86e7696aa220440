/*
 * Runs scene changes as a screen wipe. GotoLevel starts TakeScreenShot, which grabs the finished
 * frame, writes one of three alpha patterns into it and then loads the target scene. Static fields
 * carry the screenshot and the target name across the load. In the new scene, Start puts the
 * screenshot on a full-view quad, and Update raises the material's _Cutoff from 0 to 1 before
 * turning the camera off. NextRace records a score, may set an achievement flag, advances the race
 * and goes to "ShowScore".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class Transitions : MonoBehaviour
{
    public GameObject quad;

    public enum GAMETYPE {CHALLENGE, TRAINING};

    private enum MODE { FADE_IN, FADE_OUT, ON, OFF };

	private static bool useTransitions = true;
	private static bool useTexture = true;
	/// <summary>
	/// Units of t per second, so a full fade takes about one second.
	/// </summary>
	private static float speed = 1;

    public static GAMETYPE gameType = GAMETYPE.TRAINING;
    public static string trainingRace = "";

    /// <summary>
    /// Defaults to FADE_IN, the first enum value, so a new instance fades in unless FaidTo switches
    /// it.
    /// </summary>
    MODE mode;
    static Transitions instance;
    static string toLevel;

    float t;

    static SteamStatsAndAchievements stats;

    void Start()
    {
	    if (useTexture)
	    {
		    Debug.Log (Screen.width + " " + Screen.height);
		    var camera = GetComponent<Camera> ();
		    // Example: orthographicSize 5 and x scale 1 give height 10; on 1920×1080 the quad
		    // becomes about 17.78 by 10.
		    float height = 2f * camera.orthographicSize / transform.localScale.x; //get height of a non-scaled 2-unit quad
		    quad.transform.localScale = new Vector2 ((Screen.width * height) / Screen.height, height);
	   }

        instance = this;
        t = 0;
        // _screenShot is non-null only after TakeScreenShot ran before this load; it survives the
        // load because it is static.
        if (_screenShot != null)
        {
            GetComponent<Camera>().enabled = useTransitions;
            quad.GetComponent<Renderer>().material.mainTexture = _screenShot;

        }
        first = false;
    }

    void FaidTo(string level)
    {
    	if (useTransitions)
	    {
		    toLevel = level;
		    mode = MODE.FADE_OUT;
		    // Fading out counts t down from 1; Update loads toLevel once t reaches 0.
		    t = 1;
		    GetComponent<Camera> ().enabled = true;
	    }
	else
	{
		SceneManager.LoadScene(level);
	}
        


    }

    public static void NextRace(float score = -1.0f)
    {
        // -1 is the default and means no score; it is also below 0.9, so no achievement is set
        // unless debugMode is on.
        if (score != -1)
        {
            Debug.Log("Setting level " + Globals.currentRace + " score to " + score * 100 + "%\n");
             Globals.levelScores[Globals.currentRace] = score;
        }
        else
        {
            Debug.Log("score==-1");
        }

        if (score >= 0.9f || Globals.debugMode)
        {
            string r = Globals.GetThisRace();
            // In training, the achievement follows trainingRace rather than the race from Globals.
            if (gameType == GAMETYPE.TRAINING)
            {
                r = trainingRace;
            }
            Debug.Log("ACHIEVEMENT FOR LEVEL\n" + r + "\n");


            stats = GameObject.FindObjectOfType<SteamStatsAndAchievements>();
            if (stats == null)
            {
                Debug.Log("Stats not found");
            }
            else
            {
                switch (r)
                {
                    case ("Skiing"): stats.skiingPro = true; break;
                    case ("Diving"): stats.divingPro = true; break;
                    case ("Darts"): stats.dartsPro = true; break;
                    case ("Hurdles"): stats.hurdlesPro = true; break;
                    case ("Tennis"): stats.tennisPro = true; break;
                    case ("Pole Vault"): stats.polevaultPro = true; break;
                    case ("Trampolining"): stats.trampoliningPro = true; break;
                    case ("Gymnastics"): stats.gymnnasticsPro = true; break;
                }
            }
        }

        Globals.GetNextRace();
        GotoLevel("ShowScore");
	    
    }

    static bool first = true;

    public static void GotoLevel(string levelname)
    {
       
        if (instance != null)
        {
            toLevel = levelname;
            // Started by name, so the method must keep the name TakeScreenShot; with useTexture
            // on, the coroutine itself loads the level.
            instance.StartCoroutine("TakeScreenShot");
	        if (!useTexture)
	        {
		    	instance.GetComponent<Transitions>().FaidTo(levelname);
	    	}
        }
        else
        {
            // Without a Transitions instance the scene loads at once, with no effect.
            Debug.Log("Transition Camera not found");
            SceneManager.LoadScene(levelname);
        }
    }

	
    void Update()
    {	

	    if (useTransitions == false) return;

        if (mode == MODE.FADE_IN)
        {
            // Checked before the increment, so the camera turns off and the screenshot is released
            // on the frame after t is clamped to exactly 1.
            if (t == 1)
            {
                GetComponent<Camera>().enabled = false;
                _screenShot = null;
            }
            t += Time.deltaTime * speed;
            if (t > 1) t = 1;
            quad.GetComponent<Renderer>().material.SetFloat("_Cutoff", t);
        }
        if (mode == MODE.FADE_OUT)
        {
            if (t == 0)
            {
                SceneManager.LoadScene(toLevel);
            }
            t -= Time.deltaTime * speed;
            if (t < 0) t = 0;
            quad.GetComponent<Renderer>().material.SetFloat("_Cutoff", t);
        }
    }

    static Texture2D _screenShot;


    bool screenshotTaken = false;

    public IEnumerator TakeScreenShot()
    {
        // ReadPixels copies from the current render target, so waiting for the end of the frame
        // captures the fully rendered screen.
        yield return new WaitForEndOfFrame();

        Camera _camera = GameObject.Find("Main Camera").GetComponent<Camera>();

        Debug.Log(_camera.name);

        int resWidth = Screen.width;
        int resHeight = Screen.height;
        // create a texture the size of the screen, RGBA32 format
        _screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGBA32, false);

        _screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);


        // RGBA32 stores 4 bytes per pixel with alpha at offset 3, which is the byte each index*4 +
        // 3 write below targets.
        byte[] pixels = _screenShot.GetRawTextureData();

        // Integer Range excludes the max, so type is 0, 1 or 2.
        int type = Random.Range(0, 3);
        switch (type)
        {
            case 0: // Random Alpha
                {
                    int blockSize = 1;
                    if (blockSize == 1)
                    {
                        for (int i = 0; i < pixels.Length / 4; i++)
                        {
                            // Each pixel gets its own alpha from 0 to 255.
                            pixels[(i * 4) + 3] = (byte)Random.Range(0, 256);
                        }
                    }
                    if (blockSize > 1)
                    {
                        int pixelCount = resWidth * resHeight * 4;

                        for (int y = 0; y < resHeight; y += blockSize)
                        {
                            for (int x = 0; x < resWidth; x += blockSize)
                            {
                                byte rndAlpha = (byte)Random.Range(0, 256);
                                for (int i = 0; i < blockSize; i++)
                                {
                                    for (int j = 0; j < blockSize; j++)
                                    {
                                        int index = (((y + i) * resWidth) + (x + j)) * 4;
                                        index = index % pixelCount;
                                        pixels[index + 3] = rndAlpha;
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            case 1: //Diagonal
                {
                    for (int y = 0; y < resHeight; y++)
                    {
                        for (int x = 0; x < resWidth; x++)
                        {
                            int index = ((y * resWidth) + x) * 4;
                            // Alpha ramps along diagonals and wraps every 256; e.g. pixel (300,
                            // 10) gets 310 % 256 = 54.
                            pixels[index + 3] = (byte)((x + y) % 256);
                        }
                    }
                }
                break;

            case 2: //Radial
                {
                    // Half the screen diagonal, the distance from the centre to a corner, which
                    // maps to 255.
                    float max = Mathf.Sqrt(resWidth * resWidth + resHeight * resHeight) / 2;

                    for (int y = 0; y < resHeight; y++)
                    {
                        for (int x = 0; x < resWidth; x++)
                        {
                            int index = ((y * resWidth) + x) * 4;

                            // Alpha is 0 at the centre and 255 at the corners; on 1920×1080 max is
                            // about 1101.5, so a pixel 550 away gets about 127.
                            pixels[index + 3] = (byte)((255 * Mathf.Sqrt((x - resWidth / 2) * (x - resWidth / 2) + (y - resHeight / 2) * (y - resHeight / 2))) / max);
                        }
                    }
                }
                break;
        }
        // Writing the bytes back and calling Apply uploads the edited texture so the quad can show
        // it.
        _screenShot.LoadRawTextureData(pixels);

        _screenShot.Apply();

	    if (useTexture)
	    {
		    // The load comes last, once the screenshot is ready, so the next scene's Start finds
		    // it.
		    SceneManager.LoadScene (toLevel);
	    }
    }
}
