/*
 * Fades a black quad's alpha between clear and opaque over timeOfFade. FadeDown activates the
 * object and ramps from 0 to 1. FadeUp ramps from 1 to 0, runs its callback once and deactivates
 * the object, so it only progresses while the object is active.
 */
using UnityEngine;

public class FadeToBlack : MonoBehaviour {
	public GameObject quad;
	enum MODE {
		HIDE,
		FADE_UP,
		FADE_DOWN
	}
	MODE mode;
	float startTimeOfMode;
	System.Action callback;
	float timeOfFade = 2f;
	public void SetTimeOfFade(float t) {
		timeOfFade = t;
	}
	// Use this for initialization
	void Start () {
	
	}
	public void FadeDown(float t,System.Action action) {
		timeOfFade = t;
		gameObject.SetActive(true);
		mode = MODE.FADE_DOWN;
		startTimeOfMode = Time.time;
		callback = action;
	}
	public void FadeUp(System.Action action) {
		mode = MODE.FADE_UP;
		startTimeOfMode = Time.time;
		callback = action;
	}
	// Update is called once per frame
	void Update () {
		if(mode == MODE.FADE_DOWN) {
			float t = Mathf.Min((Time.time-startTimeOfMode)/timeOfFade,1f);
			quad.GetComponent<Renderer>().material.color = new Color(0,0,0,t);
			// After a fade down completes, this callback runs on every Update until another mode
			// is set, as Diving's Reset does by calling FadeUp.
			if(t >=1f && callback!=null)
				callback();
		}
		if(mode == MODE.FADE_UP) {
			float tt = Mathf.Min((Time.time-startTimeOfMode)/timeOfFade,1f);
			quad.GetComponent<Renderer>().material.color = new Color(0,0,0,1f-tt);
			if(tt >=1f) {
				if(callback!=null)
					callback();
				gameObject.SetActive(false);
			}
		}
	}
}
