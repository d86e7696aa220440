using UnityEngine;

/// <summary>
/// A tree that leans downhill while the ski ball rolls through it and stands up again after,
/// turning about its base (its pivot) at bendSpeed degrees a second.
/// </summary>
public class TreeBend : MonoBehaviour {

	/// <summary>
	/// Lean in degrees about the world x axis; negative tips the top toward -z, down the slope the
	/// ball rolls.
	/// </summary>
	public float bendAngle = -30f;
	public float bendSpeed = 120f;

	Quaternion originalRotation;
	Quaternion targetRotation;

	// Start, not Awake: Skiing lays each tree out after Instantiate has woken it.
	void Start () {
		originalRotation = transform.rotation;
		targetRotation = originalRotation;
	}

	public void Bend () {
		targetRotation = Quaternion.Euler(bendAngle, 0, 0) * originalRotation;
	}

	public void UnBend () {
		targetRotation = originalRotation;
	}

	void Update () {
		transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation, bendSpeed * Time.deltaTime);
	}
}
