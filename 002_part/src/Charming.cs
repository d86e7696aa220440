/*
 * Plays two scenes in turn with a fade through black between them, then loads the Movies scene. A
 * small state machine timed by SetMode runs 10 seconds of the first scene, a 1 second fade out,
 * the scene and camera swap, a 1 second fade in, and 10 seconds of the second scene.
 */
using UnityEngine;

public class Charming : MonoBehaviour {

	public GameObject blackFade, camera1, camera2, scene1, scene2;

	public float startTime;

	enum MODE {FIRST_SCENE, FADE_OUT, FADE_IN, SECOND_SCENE};
	MODE mode;
	float lengthOfMode;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
		SetMode(MODE.FIRST_SCENE, 10);
		blackFade.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
		scene1.SetActive(true);
		scene2.SetActive(false);
		camera1.gameObject.SetActive(true);
		camera2.gameObject.SetActive(false);

	}

	void SetMode(MODE m, float length) {
		mode = m;
		lengthOfMode = length;
		startTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
		// f is the 0 to 1 progress through the current mode; half a second into a 1 second fade
		// gives an alpha of 0.5.
		float f = Mathf.Clamp((Time.time - startTime) / lengthOfMode, 0, 1);
		Color black = blackFade.GetComponent<Renderer>().material.color;
		switch(mode) {
		case MODE.FADE_OUT:
			blackFade.GetComponent<Renderer>().material.color = new Color(black.r, black.g, black.b, f);
			break;
		case MODE.FADE_IN:
			blackFade.GetComponent<Renderer>().material.color = new Color(black.r, black.g, black.b, 1 - f);
			break;
		}

		if (Time.time - startTime > lengthOfMode) {
			switch(mode) {
			case MODE.FIRST_SCENE:
				SetMode(MODE.FADE_OUT, 1);
				break;
			case MODE.FADE_OUT:
				SetMode(MODE.FADE_IN, 1);
				// The swap happens while the overlay is fully opaque.
				scene1.SetActive(false);
				scene2.SetActive(true);
				camera1.gameObject.SetActive(false);
				camera2.gameObject.SetActive(true);
				break;
			case MODE.FADE_IN:
				SetMode(MODE.SECOND_SCENE, 10);

				break;
			case MODE.SECOND_SCENE:
				Transitions.GotoLevel("Movies");
				break;
			}

		}
	}
}
