using UnityEngine;

public class PreScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Leaves the splash screen one second after it loads.
	    if (Time.timeSinceLevelLoad > 1)
        {
            Application.LoadLevel("TitleScreen");
        }
	}
}
