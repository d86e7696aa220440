using UnityEngine;

public class RocketMovie : MonoBehaviour {

    public GameObject hippo;
    public GameObject rocket_door;
    public AudioClip launchSound;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Launch()
    {
        hippo.SetActive(false);
        rocket_door.SetActive(false);
        GetComponent<AudioSource>().PlayOneShot(launchSound);
    }

    public void End()
    {
        Application.LoadLevel("Movies");
    }
}
