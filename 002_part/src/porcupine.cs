/*
 * Moves the object back and forth along world z between minZ and maxZ in physics steps, clamping
 * and reversing at each end.
 */
using UnityEngine;

public class porcupine : MonoBehaviour {
	
	/// <summary>
	/// Never assigned, so the lower bound is 0.
	/// </summary>
	float minZ;
	float maxZ = 8.27f;
	public float speed = 10;

	Vector3 direction = Vector3.forward;

	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate()
	{
		Vector3 pos = transform.position;
		pos += direction * speed * Time.fixedDeltaTime;
		if (pos.z >= maxZ)
		{
			pos = new Vector3(pos.x, pos.y, maxZ);
			direction *= -1f;
		}
		if (pos.z <= minZ)
		{
			pos = new Vector3(pos.x, pos.y, minZ);
			direction *= -1f;
		}
		transform.position = pos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
