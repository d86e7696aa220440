/*
 * Public hooks for a rhino scene. The rhino ignores collisions until CollisionsOn, and End loads
 * the Movies scene.
 */
using UnityEngine;

public class RhinoWall : MonoBehaviour {

    public GameObject rhino;
    public AudioClip rhinoSound;

    // Use this for initialization
    void Start () {
        // Collisions stay off until CollisionsOn enables them.
        rhino.GetComponent<Rigidbody>().detectCollisions = false;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void End()
    {
        Application.LoadLevel("Movies");
    }

    public void RhinoCheer()
    {
        rhino.GetComponent<Animation>().CrossFade("cheering2");
        GetComponent<AudioSource>().PlayOneShot(rhinoSound);
    }

    public void RhinoStanding()
    {
        rhino.GetComponent<Animation>().CrossFade("standing");
    }

    public void CollisionsOn()
    {
        rhino.GetComponent<Rigidbody>().detectCollisions = true;
        // Queues running to start only after the clips already playing finish, and plays the rhino
        // sound.
        rhino.GetComponent<Animation>().PlayQueued("running", QueueMode.CompleteOthers);
        GetComponent<AudioSource>().PlayOneShot(rhinoSound);
    }
}
