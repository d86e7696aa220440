/*
 * Public hooks for a lion scene: they switch lion2's animation and sound, hide lion1 when it is
 * assigned, or load the Movies scene.
 */
using UnityEngine;

public class Prison : MonoBehaviour {

    public GameObject lion1, lion2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void LionStand()
    {
        lion2.GetComponent<Animation>().CrossFade("running");
    }

    public void LionCheer()
    {
        lion2.GetComponent<Animation>().CrossFade("cheering2");
        // The cheer also plays this object's own AudioSource.
        GetComponent<AudioSource>().Play();
    }

    public void HideLion()
    {
        if (lion1 != null)
        {
            lion1.SetActive(false);
        }
    }

    public void Exit()
    {
        Application.LoadLevel("Movies");
    }
}
