/*
 * Rocks the object around its starting Euler angles by axis times sin(time times speed) times
 * angle.
 */
using UnityEngine;

public class rock : MonoBehaviour {

	public float speed;
	public float angle;
	public Vector3 axis;

	private Vector3 originalAngles;


	void Start () {
		originalAngles = transform.eulerAngles;	
	}
	

	void Update () {

		transform.eulerAngles = originalAngles + axis * Mathf.Sin (Time.time * speed) * angle;
	}
}
