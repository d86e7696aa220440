using UnityEngine;

public class GiraffeContainer : MonoBehaviour
{
    public GameObject giraffe;
     
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Running()
    {
        // The crossfade takes 3 seconds, so the switch to running is gradual.
        giraffe.GetComponent<Animation>().CrossFade("running", 3);
    }
    
    public void ToAnimation(string s)
    {
        giraffe.GetComponent<Animation>().CrossFade(s);
    }

    public void Stop()
    {
        giraffe.GetComponent<Animation>().CrossFade("standing");
    }
}
