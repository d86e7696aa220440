/*
 * Rocks the object's yaw between -maxAngle and maxAngle with a fixed 10-degree pitch.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {

	public float maxAngle = 30;
	public float speed = 5;

	void Start () {
	
	}
	

	void Update () {

		transform.eulerAngles = new Vector3 (10,   Mathf.Cos( (Time.time) * speed)  * maxAngle, 0);
	}
}
