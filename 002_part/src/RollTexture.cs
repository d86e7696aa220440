using UnityEngine;

public class RollTexture : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		float speed = 2.0f;
		// Fractional part of time times speed, so the offset wraps in 0..1 and scrolls twice a
		// second.
		float yOffset = Time.time * speed - Mathf.Floor (Time.time * speed);
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (0.0f, -yOffset);
	}
}
