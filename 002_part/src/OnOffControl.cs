/*
 * Toggles this object's Light each time the current offsets entry in seconds has elapsed, cycling
 * through offsets; startOffset delays the first toggle.
 */
using UnityEngine;

public class OnOffControl : MonoBehaviour {

	public float startOffset;
	public float[] offsets;
	private float startTime;
	private int N;

	// Use this for initialization
	void Start () {
		startTime = Time.time + startOffset;
	}
	
	// Update is called once per frame
	void Update () {
		if ((offsets.Length > 0) && (Time.time - startTime > offsets[N])) {
			gameObject.GetComponent<Light>().enabled = !gameObject.GetComponent<Light>().enabled;
			N = (N + 1) % offsets.Length;
			startTime = Time.time;
		}
	}
}
