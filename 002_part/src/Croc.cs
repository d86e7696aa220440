/*
 * Moves the croc left at 10 units per second once StartRunning is called, which also loops the
 * driver child's running animation at four times normal speed; until then Update leaves it still.
 */
using UnityEngine;

public class Croc : MonoBehaviour {

	private enum MODE {HIDING,RUNNING};

	private MODE mode = MODE.HIDING;

	// Use this for initialization
	void Start () {
	
	}

public void StartRunning() {
	mode = MODE.RUNNING;
	Animation animation = Globals.GetChild(gameObject,"driver").GetComponent<Animation>();
	animation["running"].wrapMode = WrapMode.Loop;
	animation["running"].speed = 4;
	animation.Play("running");
}
	// Update is called once per frame
	void Update () {
      	float speed = 10f;	
	
		if (mode == MODE.RUNNING) {
			transform.position = transform.position + Vector3.left * speed * Time.deltaTime;
		}
	}
}
