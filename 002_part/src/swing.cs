using UnityEngine;

public class swing : MonoBehaviour {

	float t = 0.0f;
	public float swingSpeed = 1.0f;
	public float maxAngle = 30.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Phase grows with real time, so the swing rate does not depend on frame rate.
		t += Time.deltaTime * swingSpeed;
		float angle = Mathf.Sin(t) * maxAngle;
		// Sets the world Z angle outright, overwriting any other rotation on this object.
		transform.eulerAngles = new Vector3(0, 0, angle);
	}
}
