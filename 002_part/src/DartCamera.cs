using UnityEngine;

public class DartCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called from the intro animation's event so Darts can stop the camera Animator and allow
	/// aiming.
	/// </summary>
	public void IntroEnded() {
		Darts.instance.introEnded();
	}
}
