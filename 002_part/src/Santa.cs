/*
 * Public hooks for a hippo scene. The hippo starts frozen on the first frame of driving, hippoTurn
 * resumes that clip at normal speed, hippoCheer blends to cheering over one second, and Exit loads
 * the Movies scene.
 */
using UnityEngine;

public class Santa : MonoBehaviour {

    public GameObject hippo;

    // Use this for initialization
    void Start () {

        hippo.GetComponent<Animation>().Play("driving");
        hippo.GetComponent<Animation>()["driving"].time = 0.0f;
        hippo.GetComponent<Animation>()["driving"].speed = 0.0f;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Exit()
    {
        Application.LoadLevel("Movies");
    }

    public void hippoTurn()
    {
        hippo.GetComponent<Animation>()["driving"].speed = 1f;
        hippo.GetComponent<Animation>().Play("driving");
    }

    public void hippoCheer()
    {
        hippo.GetComponent<Animation>().CrossFade("cheering2", 1.0f);
    }
}
