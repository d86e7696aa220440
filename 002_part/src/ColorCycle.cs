/*
 * Cycles the material's color around the hue circle at speed radians per second, keeping alpha
 * fixed.
 */
using UnityEngine;

public class ColorCycle : MonoBehaviour {
	public float alpha;
	public float speed;
	private const float root3_2 = 0.86602540378f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float cosAngle = Mathf.Cos(Time.time*speed);
		float sinAngle = Mathf.Sin(Time.time*speed);
		// Channels are cosines 120 degrees apart, so angle 0 gives pure red (1, 0, 0).
		GetComponent<Renderer>().material.color = new Color((1.0f + 2.0f * cosAngle) / 3.0f, (1.0f - cosAngle - 2.0f * root3_2 * sinAngle) / 3.0f, (1.0f - cosAngle + 2.0f * root3_2 * sinAngle) / 3.0f, alpha);
	}
}
