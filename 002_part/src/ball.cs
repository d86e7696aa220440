using UnityEngine;

public class ball : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
		// Any collision at all, with any object, counts as hitting the ground.
		Tennis.instance.BallHitGround();
	}
}
