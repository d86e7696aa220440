using UnityEngine;

public class Rocket : MonoBehaviour {

    float createdTime;

	// Use this for initialization
	void Start () {
        createdTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
	    // Removes the whole GameObject three seconds after it starts.
	    if (Time.time - createdTime > 3)
        {
            Destroy(this.gameObject);
        }
	}
}
