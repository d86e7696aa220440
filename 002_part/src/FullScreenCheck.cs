/*
 * Hides the cursor after two seconds without mouse movement. When the window goes fullscreen it
 * switches to the display's native resolution, and it restores the previous windowed size on
 * leaving fullscreen.
 */
using UnityEngine;

public class FullScreenCheck : MonoBehaviour
{
    bool wasFullScreen = false;
    /// <summary>
    /// Static, so the last-movement time is shared by every instance.
    /// </summary>
    static float timeOfLastMouseMove = 0;

	// Use this for initialization
	void Start ()
    {
	    // The 800 by 600 defaults below are replaced here by the system display size.
	    fullWidth  = Display.main.systemWidth;
	    fullHeight = Display.main.systemHeight;
		
	}

    int fullWidth  = 800;
    int fullHeight = 600;
    int oldWidth   = 800;
    int oldHeight  = 600;

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetAxis ("Mouse X") != 0 ||  Input.GetAxis ("Mouse Y") !=0)
        {
            Cursor.visible = true;
            timeOfLastMouseMove = Time.time;
        }

        if (Time.time - timeOfLastMouseMove > 2.0f)
        {
            Cursor.visible = false;
        }

        if (Time.timeSinceLevelLoad < 0.1f) return; // Give setup window chance to load

        if (Screen.fullScreen)
        {
            if (!wasFullScreen)
            {
                // Acts only on the frame fullscreen starts: the windowed size is remembered before
                // switching to native.
                if (Screen.width != fullWidth || Screen.height != fullHeight)
                {
				    oldWidth  = Screen.width;
				    oldHeight = Screen.height;
				    Screen.SetResolution(fullWidth, fullHeight, true);

                }
            }
            wasFullScreen = true;
        }

        if (!Screen.fullScreen)
        {
            if (wasFullScreen)
            {
                if (Screen.width != oldWidth || Screen.height != oldHeight)
                {
                    Screen.SetResolution(oldWidth, oldHeight, false);
                }
            }
            wasFullScreen = false;
        }

	}
}
