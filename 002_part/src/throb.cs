/*
 * Pulses the scale between its original size and (1 + amount) times it; sin² gives one pulse every
 * 1/speed seconds.
 */
using UnityEngine;

public class throb : MonoBehaviour {

	Vector3 originalScale;
	public float speed;
	public float amount;
	float startTime;

	void Start () {
		originalScale = transform.localScale;	
		startTime = Time.time;
	}
	
	void Update () {
		float deltaTime = Time.time - startTime;
		float ofs = 1 + Mathf.Pow (Mathf.Sin (deltaTime * speed * Mathf.PI), 2) * amount;
		transform.localScale = originalScale * ofs;
	}
}
