/*
 * Exposes steps for a scripted snowball scene, each acting directly on the croc's animation, the
 * rolling snowball's rigidbody, two cameras or an AudioSource on this object. The only kept state
 * is the walkOff flag: once WalkOff sets it, Update slides the croc left at 0.5 units per second
 * for good. The order in which the steps run is set entirely by whatever calls them.
 */
using UnityEngine;

public class CrocSnow : MonoBehaviour {

	public GameObject rollingSnowball;
	public GameObject croc;
	public Camera[] cams;

	public AudioClip crocLaugh, trombone;
	private bool walkOff = false;
	// Use this for initialization
	void Start () {
		// Looping is set here once so that later cross-fades into "running" or "pushing" repeat,
		// not stop after one cycle.
		croc.GetComponent<Animation>()["running"].wrapMode = WrapMode.Loop;
		croc.GetComponent<Animation>()["pushing"].wrapMode = WrapMode.Loop;
	}

	public void ToRolling() {
		rollingSnowball.GetComponent<Rigidbody>().useGravity = true;
		croc.GetComponent<Animation>().CrossFade("standing");
	}

	public void SadTrombone() {
		GetComponent<AudioSource>().PlayOneShot(trombone);
	}

	public void End() {
		Transitions.GotoLevel("Movies");
	}

	public void RollBall() {
		// Grow is switched off before the leftward force of 10 is applied, so that component no
		// longer acts on the ball once it starts rolling.
		rollingSnowball.GetComponent<Grow>().enabled = false;
		rollingSnowball.GetComponent<Rigidbody>().AddForce(Vector3.left * 10);
		croc.GetComponent<Animation>().CrossFade("standing");
		GetComponent<AudioSource>().PlayOneShot(crocLaugh);
	}

	public void TurnOffGrav() {
		rollingSnowball.GetComponent<Rigidbody>().useGravity = false;
	}

	public void WalkOff() {
		croc.GetComponent<Animation>().CrossFade("running");
		walkOff = true;
	}

	public void PlayAnimation(string s) {
		croc.GetComponent<Animation>().CrossFade(s);
	}

	public void ToCrocCam() {
		croc.GetComponent<Animation>().CrossFade("looking_up");
		// cams must hold at least two cameras; index 0 is the view this switches to and index 1 is
		// the one turned off.
		cams[1].enabled = false;
		cams[0].enabled = true;
		// Scales the ball up by 1.8 and drops it from 20 units above the croc with velocity
		// cleared and gravity on; parenting with worldPositionStays true keeps that pose and then
		// carries the ball along with the croc.
		rollingSnowball.transform.localScale = rollingSnowball.transform.localScale * 1.8f;
		rollingSnowball.transform.position = croc.transform.position + Vector3.up * 20;
		rollingSnowball.GetComponent<Rigidbody>().velocity  = Vector3.zero;
		rollingSnowball.GetComponent<Rigidbody>().useGravity = true;
		rollingSnowball.layer = 19;
		rollingSnowball.transform.SetParent(croc.transform,true);
	}

	void FixedUpdate () {
	
	}
	// Update is called once per frame
	void Update () {
		if(walkOff) {
			float speed = 0.5f;
			croc.transform.position = croc.transform.position + Vector3.left * speed * Time.deltaTime;
		}
	}
}
