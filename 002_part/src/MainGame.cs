/*
 * Holds static game-wide settings: the split-screen layout, network role and chosen character
 * indices. It also has helpers: AlignGUI pins left and right GUI roots to the edges of a camera's
 * view and, with two players on one device, enlarges their TOP/BOTTOM children through ScaleGUI.
 * ResetAll restores single-player defaults.
 */
using UnityEngine;

public class MainGame {
    public enum SPLITSCREEN { NONE, ABOVE_BELOW, SIDE_BY_SIDE, PORTRAIT_OPPOSITE, PORTRAIT_ABOVE, OPPOSITE}

    public static SPLITSCREEN splitScreen = SPLITSCREEN.NONE;
    public static bool isClient = false;
    public static bool isHost = false;

    /// <summary>
    /// Index of the player's character, starting at Globals.HIPPO; other scripts use it to index
    /// their player arrays.
    /// </summary>
    public static int YOUR_CAR = Globals.HIPPO;
    public static int YOUR_CAR2 = -1;
    public GameObject[] fighters;
    public GameObject yourFighter;
    public GameObject oponent;
    public TextMesh scoreText;

    

    public static MainGame instance;

    enum MODE {
        NORMAL,
        JUMP,
        KICK
    };

    MODE mode;
    MODE mode2;
    int score;
    float t;
    float t2;
    float modeStart;
    float modeStart2;

    public static void AlignGUI(Camera cam1, GameObject LeftGUI, GameObject RightGUI, float ortho=10f) { 
	Vector3 plg = LeftGUI.transform.localPosition;
        Vector3 prg = Vector3.zero;
        if(RightGUI!=null) {
            prg = RightGUI.transform.localPosition;
        }
	float w = Screen.width;
	float h = Screen.height;
        // Uses only the camera's viewport share of the screen, so split-screen halves get their
        // own width and height.
        if (cam1!=null) {
            w = Screen.width * cam1.rect.width;
            h = Screen.height * cam1.rect.height;
        }
        else {
            Debug.Log("CAM1="+cam1);
        }
        if(LeftGUI!=null) { 
	    // The view's half-width is ortho times its aspect. At 1920x1080 with ortho 10 the left
	    // root goes to x ≈ -17.78; with a half-width rect, w = 960, giving ≈ -8.89.
	    LeftGUI.transform.localPosition = new Vector3(-ortho * w / h, plg.y, plg.z);
        }
        if(RightGUI!=null) { 
            RightGUI.transform.localPosition = new Vector3(ortho * w / h, prg.y, prg.z);
        }
        // With two players on one device, the TOP and BOTTOM groups and their _2 copies grow to
        // 1.5x.
        if(Globals.playersOnDevice==2) { 
            float upscale = 1.5f;
            ScaleGUI(LeftGUI, "TOP", upscale);
            ScaleGUI(RightGUI, "TOP", upscale);
            ScaleGUI(LeftGUI, "BOTTOM", upscale);
            ScaleGUI(RightGUI, "BOTTOM", upscale);
        }
    }

    /// <summary>
    /// Does nothing for a null parent; scales the named child and its "_2" twin when each is found.
    /// </summary>
    public static void ScaleGUI(GameObject par, string name, float scale) {
        if(par==null) {
            return;
        }
        GameObject gui1 = Globals.GetChild(par, name);
        GameObject gui2 = Globals.GetChild(par, name+"_2");
        if(gui1!=null) { 
            gui1.transform.localScale=Vector3.one*scale;
        }
        if(gui2!=null) { 
            gui2.transform.localScale=Vector3.one*scale;
        }
    }

    public static void ResetAll() {
        isClient=false;
	    isHost=false;
        Globals.multiplayer=false;
        Globals.playersOnDevice=1;
        Globals.numberOfPlayers=1;
        splitScreen = MainGame.SPLITSCREEN.NONE;
        // Player numbers go back to 0 for the first player and 1 for the second.
        Globals.playerNumber=0;
        Globals.playerNumber2=1;
    }
}
