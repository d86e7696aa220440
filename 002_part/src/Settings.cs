/*
 * Controls a settings panel. Escape, or releasing a click over an object named OK, plays the ping
 * through the title screen, turns the main screen back on via Globals.screenEnabled, and destroys
 * the panel.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

    public GameObject SettingsLevel;
    public GameObject checkbox;
    public Camera guiCamera;

    public AudioClip ping;

    // Use this for initialization
    void Start () {
	
	}

    void CloseMe()
    {
        TitleScreen.instance.PlaySound(ping);
        Globals.screenEnabled = true;
        Destroy(SettingsLevel);
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseMe();
        }

        if (Input.GetButtonUp("Click"))
        {
            // The ray starts from the GUI camera, so only objects visible to that camera can be
            // hit.
            Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject objectHit = hit.collider.gameObject;
                if (objectHit.name == "OK")
                {
                    CloseMe();
                }
            }
        }
    }
}
