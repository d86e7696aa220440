/*
 * Builds a piecewise cubic Bezier path from this object's children: each child is a node, and its
 * own children named ControlIn and ControlOut are its handles. Segment i runs from node i through
 * its ControlOut and the next node's ControlIn to that next node, with loop joining the last node
 * back to the first. GetPointList samples the path, OnDrawGizmos draws it in the editor, and
 * Update hides the nodes once at runtime when hide is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bezier : MonoBehaviour {

	public float sizeOfControls = 0.2f;
	public int steps = 20;

	public bool hide = true;
	public bool showDivisions = false;
	public bool loop = false;
	public bool reverse = false;
	/// <summary>
	/// Keeps the hiding in Update to a single pass instead of every frame.
	/// </summary>
	bool hasHidden = false;

	public Color guiColor = Color.green;
	public Color pathColor = Color.cyan;



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (hide && !hasHidden) {
			Debug.Log("HIDE!");
			foreach (Transform point in transform) {
				point.gameObject.SetActive(false);
			}
			hasHidden = true;
		}
	}

	/// <summary>
	/// Cubic Bernstein form, where t = 0 gives P0 and t = 1 gives P1.
	/// </summary>
	Vector3 DrawBezier(Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) {
		float oneMinusT = (1.0f - t);
		return (   oneMinusT*oneMinusT*oneMinusT * P0) + 
				( 3*oneMinusT*oneMinusT*t * C0) + 
				( 3*oneMinusT*t*t * C1 ) +
				( t*t*t * P1);
	}

	/// <summary>
	/// Returns the cubic's derivative divided by 3, so it points along the tangent but is a third
	/// of the true rate.
	/// </summary>
	Vector3 BezierTangent(Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) {
		float oneMinusT = (1.0f - t);
		return (   -oneMinusT*oneMinusT * P0) + 
			( oneMinusT*(oneMinusT-2*t) * C0) + 
				( t*(2*oneMinusT-t) * C1 ) +
				( t*t * P1);

	}

	/// <summary>
	/// Handles are matched to nodes by child order, so each node needs one of each. With 4 nodes
	/// and steps 20, an open path gives 3 segments of about 20 samples each, and with loop on it
	/// gives 4; fewer handles than nodes yields an empty list.
	/// </summary>
	public List<Vector3> GetPointList(int steps) {
		List<Vector3> list = new List<Vector3>();
		List<Vector3> nodeList = new List<Vector3>();
		List<Vector3> controlInList = new List<Vector3>();
		List<Vector3> controlOutList = new List<Vector3>();
		foreach (Transform point in transform) {
			nodeList.Add(point.transform.position ); 
			foreach (Transform child in point.transform) {
				if (child.name == "ControlIn") {
					controlInList.Add(child.transform.position  );
				}
				if (child.name == "ControlOut") {
					controlOutList.Add(child.transform.position  );
				}
			}
		}
		if (controlInList.Count >= nodeList.Count &&
		    controlOutList.Count >= nodeList.Count) {

			for (int i = 0; i < nodeList.Count - (loop ? 0 : 1); i++) {
				int j = (i + 1) % nodeList.Count;
				float stepSize = 1.0f / steps;
				if (stepSize > 0.00001f) {
					// t stays below 1, so a segment's end node is left to the next segment's first
					// sample.
					for (float t = 0; t < 1.0f + stepSize * 0; t += stepSize) {
						Vector3 p = DrawBezier(nodeList[i], controlOutList[i], controlInList[j], nodeList[j], t);
						list.Add(p);
					}
				}
			}
		} 

		return list;
	}

	void OnDrawGizmos() {
		List<Vector3> nodeList = new List<Vector3>();
		List<Vector3> controlInList = new List<Vector3>();
		List<Vector3> controlOutList = new List<Vector3>();
		foreach (Transform point in transform) {
			nodeList.Add(point.transform.position * 1); 
			foreach (Transform child in point.transform) {
				if (child.name == "ControlIn") {
					controlInList.Add(child.transform.position * 1);
				}
				if (child.name == "ControlOut") {
					controlOutList.Add(child.transform.position * 1);
				}
			}
		}


		Gizmos.color = guiColor;
		for (int i = 0; i < nodeList.Count; i++) {
			Gizmos.DrawLine(nodeList[i], controlInList[i]);
			Gizmos.DrawLine(nodeList[i], controlOutList[i]);
		}

		Gizmos.color = pathColor;
		if (controlInList.Count >= nodeList.Count &&
		    controlOutList.Count >= nodeList.Count) {
			Vector3 lastPosition = new Vector3(0,0,0);
			for (int i = 0; i < nodeList.Count - (loop ? 0 : 1); i++) {
				int j = (i+1)%nodeList.Count;
				lastPosition = new Vector3(0,0,0);
				float stepSize = 1.0f / steps;
				// With steps of 100 or more nothing is drawn, since stepSize must exceed 0.01.
				if (stepSize > 0.01f) {
					for (float t = 0; t < 1.0f + stepSize; t += stepSize) {
						Vector3 oldPos = lastPosition;
						lastPosition = DrawBezier(nodeList[i], controlOutList[i], controlInList[j], nodeList[j], t);
						// The first sample only seeds lastPosition; lines start from the second.
						if (t > 0) {
							Gizmos.DrawLine(oldPos, lastPosition);
							if (showDivisions) {
								Vector3 tanget = BezierTangent(nodeList[i], controlOutList[i], controlInList[j], nodeList[j], t);
								// Crossing with Vector3.forward gives a perpendicular in the XY
								// plane, drawn as a tick 2 * sizeOfControls long.
								Vector3 normal = Vector3.Cross(tanget, Vector3.forward).normalized;
								Gizmos.DrawLine(lastPosition + normal * sizeOfControls, lastPosition - normal * sizeOfControls);
							}
						}
					}
				}
			}
		}
	}
}
