using UnityEngine;

public class Pulsate : MonoBehaviour {

    Vector3 originalScale;
    public float speed = 10;
    public float amount = .5f;

	// Use this for initialization
	void Start () {
        originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        // Scale ramps from 1x up to (1+amount)x, then snaps back, speed times a second; with the
        // defaults that is 1 to 1.5, ten times a second.
        transform.localScale = originalScale * (1 + (((Time.time * speed) % 1) * amount));
	}
}
