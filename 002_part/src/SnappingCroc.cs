/*
 * Plays the attached sound once per loop of the "lying" animation.
 */
using UnityEngine;

public class SnappingCroc : MonoBehaviour {

	const float snapTime = 0.01f;

	Animation anim;

	float lastTimeOfClip;

	void Start () {
		anim = GetComponent <Animation>();
	}

	void Update () {
		
		float timeOfClip = anim ["lying"].normalizedTime % 1;
		// Fires only on the frame the wrapped time crosses snapTime upward, e.g. 0.98 then 0.02.
		if (timeOfClip >= snapTime && lastTimeOfClip < snapTime) {
			GetComponent <AudioSource>().Play ();
		}
		lastTimeOfClip = timeOfClip;
	}
}
