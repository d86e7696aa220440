/*
 * Moves this object along a cubic Bezier path at a steady rate of sections per second. Start
 * copies the world positions of each point and its ControlIn and ControlOut children once, so
 * later moves of those objects are not seen. Update advances a running time whose whole part picks
 * the section and whose fraction is the curve parameter, optionally turning the object to follow
 * the curve.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveAlongBezier : MonoBehaviour {
	
	private List<Vector3> controlPoints = new List<Vector3>();
	private List<Vector3> controlsIn = new List<Vector3>();
	private List<Vector3> controlsOut = new List<Vector3>();
	public GameObject bezier;
	public float speed = 1;
	public bool rotateWithBezier;
	
	int numSections;
	int numPoints;
	bool loop;

	private void Start() {
		foreach (Transform child in bezier.transform) {
			controlPoints.Add(child.gameObject.transform.position);
			foreach (Transform grandchild in child.gameObject.transform) {
				if (grandchild.name == "ControlIn") {
					controlsIn.Add(grandchild.gameObject.transform.position);
				}
				if (grandchild.name == "ControlOut") {
					controlsOut.Add(grandchild.gameObject.transform.position);
				}
			}
		}
		
		Bezier b = bezier.GetComponent<Bezier>();
		if (b != null) {
			// Without a Bezier component on the path object, loop stays false and the path is
			// treated as open.
			loop = b.loop;
		}
		numPoints = controlPoints.Count;
		numSections = controlPoints.Count - (loop ? 0 : 1);
	}
	
	Vector3 GetBezierPosition(Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) 
	{
		float invT = 1-t;
		return invT*invT*invT*P0 + 3*invT*invT*t*C0 + 3*invT*t*t*C1 + t*t*t*P1;
	}
	
	Vector3 BezierTangent( Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) 
	{
		float invT = 1-t;
		return -invT*invT*P0 + invT*(invT - 2*t) * C0 + t*(2*invT - t)*C1    +    t*t * P1;
	}
	
	public bool paused;

	private float time; 
	
	void Update () {
		if (paused) 
			return;
		time += Time.deltaTime * speed;
		// With 4 sections, time 2.3 uses section 2, from point 2 to point 3, at t = 0.3; reaching
		// 4.0 wraps back to 0, as often as a long frame needs.
		while (time >= numSections) {
			time -= numSections;
		}
		
		int fi = (int)Mathf.Floor(time);
		float t = time - fi;
		int ni = (fi+1) % numPoints;
		Vector3 pos = GetBezierPosition(controlPoints[fi],controlsOut[fi],controlsIn[ni],controlPoints[ni],t);
		transform.position = pos;

		if (rotateWithBezier) 
		{
			Vector3 tangent = BezierTangent(controlPoints[fi],controlsOut[fi],controlsIn[ni],controlPoints[ni],t);
			Debug.Log(tangent);
			// Rotation is only about z and uses the tangent's x and y, so the path is treated as
			// lying in the xy plane.
			float angle =  Mathf.Atan2(tangent.y,tangent.x)*Mathf.Rad2Deg;
			transform.eulerAngles = new Vector3(0,0,angle);
		}
	}

	public void ToStart() {
		time = 0;
	}
}
