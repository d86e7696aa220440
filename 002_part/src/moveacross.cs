using UnityEngine;

public class moveacross : MonoBehaviour {

	public float speed;
	public Vector3 start;
	public Vector3 end;
	Vector3 direction;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputed every frame, so changes to start or end in the inspector take effect
		// immediately.
		direction = (end - start).normalized;
		transform.position = transform.position + Time.deltaTime * speed * direction;
		// A negative dot product means the object has passed end, so it jumps back to start and
		// loops.
		if (Vector3.Dot (end - transform.position, end - start) < 0) {
			transform.position = start;
		}
	}
}
