/*
 * Runs just before this camera draws: billboards are turned to face it, then one of two lights is
 * enabled.
 */
using UnityEngine;

public class SetLights : MonoBehaviour {

    public GameObject activeLight;
    public GameObject inactiveLight;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnPreCull()
    {
        if (Billboards.instance != null)
        {
            Billboards.instance.FaceCamera(GetComponent<Camera>());
        }
    }

    void OnPreRender()
    {
        
        bool side = true;

        // With one player on the device, activeLight is on and inactiveLight off; with more
        // players, this is reversed.
        if (Globals.playersOnDevice > 1)
        {
            side = !side;
        }
        
        
        if (activeLight != null)
        {
            activeLight.SetActive(side);
        }

        if (inactiveLight != null)
        {
            inactiveLight.SetActive(!side);
        }
        
    }
}
