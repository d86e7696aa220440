/*
 * Rebuilds this object's mesh by copying one road piece along each section of a cubic Bezier path
 * read from the children of the bezier object. TransformMesh first clears old children. It then
 * gathers each point's position with its ControlIn and ControlOut handles and bends a copy of the
 * piece's vertices onto each section. Finally it merges the copies into one mesh, welds duplicate
 * vertices with AutoWeld and hands the result to the collider and renderer. It runs once at Start
 * and, while showTrackInEditor is set, again on every gizmo draw.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshOnBezier : MonoBehaviour {

	public GameObject roadPiece;
	public Bezier bezier;
	public bool showTrackInEditor;
	public float width = 1;
	public float height = 1;
	private bool combineMeshes = true;

	private void Start() {
		TransformMesh();
	}

	private void TransformMesh() 
	{
		Debug.Log ("Transforming Mesh..");
		//create a list of children
		List<GameObject> children = new List<GameObject>();
		// Children are copied to a list first and destroyed afterwards, because destroying while
		// enumerating the transform would change the collection being walked.
		foreach (Transform child in transform) {
			children.Add(child.gameObject);
		}

		//destroy the list of children
		foreach (GameObject child in children) {
			// DestroyImmediate removes them at once, which also works in edit mode when this runs
			// from OnDrawGizmos.
			DestroyImmediate(child);
		}

		float min = 1000.0f;
		float max = -1000.0f;

		//list of points along the bezier curve
		List<Vector3> controlPoints = new List<Vector3>();
		//list of tangents along the bezier curve comming in to the points
		List<Vector3> controlsIn = new List<Vector3>();
		//list of tangents along the bezier curce going out from the points
		List<Vector3> controlsOut = new List<Vector3>();

		//get the position of every point and control (in and out tangent) in the bezier object
		foreach (Transform child in bezier.transform) {
			// Each direct child of the bezier is a path point, and its handles are grandchildren
			// named exactly ControlIn and ControlOut; every point needs both so the three lists
			// stay index-aligned.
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
	    
		// An open path of 5 points yields 4 sections; a looped one yields 5, the last joining
		// point 4 back to point 0 through the modulo in nn.
		int numberOfSections = controlPoints.Count + (bezier.loop ? 0 : -1);
		CombineInstance[] combine = new CombineInstance[numberOfSections];

		Mesh mesh = roadPiece.GetComponent<MeshFilter> ().sharedMesh;

		//make a copy of the 3D model (road section) for each tangent to the path
		for (int n = 0; n < numberOfSections; n++) {

			//funny business with matrials and textures to make them fit into the final road
			Vector2[] uv = mesh.uv;
			Vector3[] vertices = mesh.vertices;

			if (n == 0) {
				//get the min and max z-positions of the mesh
				for (int i = 0; i < vertices.Length; i++) {
					if (vertices [i].z < min) {
						min = vertices [i].z;
					}  
					if (vertices [i].z > max) {
						max = vertices [i].z;
					}
				}
				Debug.Log (min + "<z<" + max);
			}

			// The parameter range is fixed at -1..1, so a piece whose z runs from -1 to 1 spans
			// one whole section, and z = 0 maps to t = 0.5.
			min = -1;
			max = 1;
		
			//set the four control points for the bezier curve 
			int nn = (n + 1) % controlPoints.Count;
			Vector3 C0 = controlPoints [n];
			Vector3 C1 = controlsOut [n];
			if ((n > 0) || (bezier.loop)) {
				// After the first section, or on every section of a loop, the outgoing handle is
				// rebuilt to point opposite the incoming handle while keeping its own length, so
				// neighbouring sections meet without a kink. Example: point (0,0,0), ControlIn
				// (-1,0,0) and ControlOut (0,2,0) give C1 = (2,0,0).
				C1 = (C0 + Mathf.Abs((C1-C0).magnitude) * -1 * (controlsIn [n] - controlPoints [n]).normalized);
			}
			Vector3 C2 = controlsIn [nn];
			Vector3 C3 = controlPoints [nn];

			//loop over all the vertices of the road section 
			//and move them to the right place in the bezier curve
			for (int i = 0; i < vertices.Length; i++) {
				// Each section adds its index to v, so section 3 samples the texture three tiles
				// further along than section 0.
				uv [i] = new Vector2 (uv [i].x, uv[i].y+n);

				//move normally to the road 
				float xPosition = vertices [i].x * width;
				//move normally and parallel to the road 
				float yPosition = vertices [i].y * height;

				//get position along the road section 
				float t = (vertices [i].z - min) / (max - min);

				//update the vertex position to be on the bezier curve
				Vector3 tangent = BezierTangent(C0, C1, C2, C3, t).normalized;
				// (tangent.z, 0, -tangent.x) is the tangent turned a quarter turn in the ground
				// plane, so x pushes the vertex sideways across the road; a tangent of (0,0,1)
				// gives the side direction (1,0,0). Rounding to hundredths makes the edges of
				// neighbouring sections land on identical coordinates, so AutoWeld can merge them.
				vertices [i] = roundOff(BezierPoint(C0, C1, C2, C3, t) + new Vector3(tangent.z,0,-tangent.x) * xPosition  + new Vector3(0,yPosition,0));
			}
			if (!combineMeshes) {
				GameObject p = Instantiate (roadPiece);
				p.name = "road " + n + " " + Time.deltaTime;
				p.transform.parent = this.transform;
				p.transform.eulerAngles = new Vector3(0,0,0);
				Mesh newMesh = p.GetComponent<MeshFilter> ().mesh; 
				newMesh.vertices = vertices;
				newMesh.RecalculateBounds();
				newMesh.RecalculateNormals();
				p.GetComponent<MeshCollider> ().sharedMesh = null;
				p.GetComponent<MeshCollider> ().sharedMesh = newMesh;
			} else {
				Mesh newMesh = new Mesh ();
				newMesh.vertices = vertices;
				newMesh.colors = mesh.colors;
				newMesh.triangles = mesh.triangles;
				newMesh.normals = mesh.normals;
				newMesh.tangents = mesh.tangents;
				newMesh.uv = uv;
				combine [n].mesh = newMesh;
				// Section vertices are in world space because the control points were read as
				// world positions; the inverse local-to-world matrix brings them into this
				// object's local space when combined.
				combine [n].transform = gameObject.transform.localToWorldMatrix.inverse;
			}
		}

		if (combineMeshes) {
			//combine all the meshes into one
			gameObject.GetComponent<MeshFilter> ().mesh = new Mesh ();
			gameObject.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine);
			// The section meshes are copied into the combined one and not needed after it.
			foreach (CombineInstance c in combine) DestroyImmediate(c.mesh);
			bool cleanup = true;
			if (!cleanup) {
				gameObject.GetComponent<MeshFilter> ().mesh.RecalculateBounds ();
				gameObject.GetComponent<MeshFilter> ().mesh.RecalculateNormals ();
				Mesh combinedMesh = gameObject.GetComponent<MeshFilter> ().mesh;
			} else {
				//cleanup the mesh vertices
				AutoWeld (gameObject.GetComponent<MeshFilter> ().mesh, 0.001f, 1);
			}
			// Clearing sharedMesh before reassigning makes the MeshCollider rebuild from the new
			// geometry.
			gameObject.GetComponent<MeshCollider> ().sharedMesh = null;
			gameObject.GetComponent<MeshCollider> ().sharedMesh = gameObject.GetComponent<MeshFilter> ().mesh;
			gameObject.GetComponent<Renderer> ().sharedMaterial = roadPiece.GetComponent<Renderer> ().sharedMaterial;
		}
	}

	/// <summary>
	/// Rounds each coordinate to the nearest 0.01: 1.234 becomes floor(123.9)/100 = 1.23, and
	/// -0.016 becomes floor(-1.1)/100 = -0.02.
	/// </summary>
	Vector3 roundOff(Vector3 P)
	{
		float d = 100;
		float x = Mathf.Floor(P.x*d+0.5f)/d;
		float y = Mathf.Floor(P.y*d+0.5f)/d;
		float z = Mathf.Floor(P.z*d+0.5f)/d;
		return new Vector3(x,y,z);
	}

	/// <summary>
	/// Rebuilds the track on every gizmo draw while showTrackInEditor is on, so moving path points
	/// in the editor reshapes the mesh in the scene view.
	/// </summary>
	void OnDrawGizmos() 
	{
		if (showTrackInEditor) {
			TransformMesh ();
		}
	}

	/// <summary>
	/// Cubic Bezier point from end points P0 and P1 and handles C0 and C1; t = 0 returns P0 and t =
	/// 1 returns P1.
	/// </summary>
	Vector3 BezierPoint( Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) 
	{
		float invT = 1-t;
		Vector3 p = invT*invT*invT*P0 + 3*invT*invT*t*C0 + 3*invT*t*t*C1 + t*t*t*P1;
		return p;
	}

	/// <summary>
	/// Returns one third of the cubic's derivative; callers use only its direction, so the missing
	/// factor of 3 makes no difference.
	/// </summary>
	Vector3 BezierTangent( Vector3 P0, Vector3 C0, Vector3 C1, Vector3 P1, float t) 
	{
		float invT = 1-t;
		return -invT*invT*P0 + invT*(invT - 2*t) * C0 + t*(2*invT - t)*C1    +    t*t * P1;
	}

	void Update () {

	}

	//makes sure that all the vertices that should be together are together.
	public static void AutoWeld(Mesh mesh, float threshold, float bucketStep) {
		// Merges vertices whose position and UV are exactly equal, using a grid of cubic buckets
		// of side bucketStep so each vertex is compared only with kept vertices in its own cell.
		// old2new records, for every original index, the index of the vertex it was merged into,
		// and the triangle list is rewritten through it.
		Vector3[] oldVertices = mesh.vertices;
		Vector3[] newVertices = new Vector3[oldVertices.Length];
		Vector2[] oldUV = mesh.uv;
		Vector2[] newUV = new Vector2[oldUV.Length];
		int[] old2new = new int[oldVertices.Length];
		int newSize = 0;

		// Find AABB
		Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3 (float.MinValue, float.MinValue, float.MinValue);
		for (int i = 0; i < oldVertices.Length; i++) {
			if (oldVertices [i].x < min.x)
				min.x = oldVertices [i].x;
			if (oldVertices [i].y < min.y)
				min.y = oldVertices [i].y;
			if (oldVertices [i].z < min.z)
				min.z = oldVertices [i].z;
			if (oldVertices [i].x > max.x)
				max.x = oldVertices [i].x;
			if (oldVertices [i].y > max.y)
				max.y = oldVertices [i].y;
			if (oldVertices [i].z > max.z)
				max.z = oldVertices [i].z;
		}
		Debug.Log ("min,max=" + min.x + ", " + max.x);
		Debug.Log ("min,max=" + min.y + ", " + max.y);
		Debug.Log ("min,max=" + min.z + ", " + max.z);

		// Make cubic buckets, each with dimensions "bucketStep"
		int bucketSizeX = Mathf.FloorToInt ((max.x - min.x) / bucketStep) + 1;
		int bucketSizeY = Mathf.FloorToInt ((max.y - min.y) / bucketStep) + 1;
		int bucketSizeZ = Mathf.FloorToInt ((max.z - min.z) / bucketStep) + 1;
		List<int>[,,] buckets = new List<int>[bucketSizeX, bucketSizeY,bucketSizeZ];

		// Make new vertices
		for (int i = 0; i < oldVertices.Length; i++) {
			// Determine which bucket it belongs to
			int x = Mathf.FloorToInt ((oldVertices[i].x - min.x) / bucketStep);
			int y = Mathf.FloorToInt ((oldVertices[i].y - min.y) / bucketStep);
			int z = Mathf.FloorToInt ((oldVertices[i].z - min.z) / bucketStep);

			// Check to see if it's already been added
			if (buckets [x, y, z] == null)
				buckets [x, y, z] = new List<int> (); // Make buckets lazily

			bool found = false;
			for (int j = 0; j < buckets[x,y,z].Count; j++) {
				// Position and UV must both match exactly, so vertices on a texture seam stay
				// separate.
				if (newVertices [buckets [x, y, z] [j]] == oldVertices [i] && newUV [buckets [x, y, z] [j]] == oldUV [i]) {
					old2new [i] = buckets [x, y, z] [j];
					found = true;
					break;
				}
			}
			if (found)
				continue; // Skip to next old vertex if this one is already there

			// Add new vertex
			newVertices [newSize] = oldVertices [i];
			newUV [newSize] = oldUV [i];
			buckets [x, y, z].Add (newSize);
			old2new [i] = newSize;
			newSize++;
		}

		// Make new triangles
		int[] oldTris = mesh.triangles;
		int[] newTris = new int[oldTris.Length];
		for (int i = 0; i < oldTris.Length; i++) {
			// Only the indices change, so triangle count and winding stay the same.
			newTris [i] = old2new [oldTris [i]];
		}

		Vector3[] finalVertices = new Vector3[newSize];
		Vector2[] finalUV = new Vector2[newSize];
		for (int i = 0; i < newSize; i++) {
			finalVertices [i] = newVertices [i];
			finalUV [i] = newUV [i];
		}

		// Clear drops colours, normals and tangents. Only positions, UVs and triangles are
		// restored, and the recalculated normals are shared across the welded joints.
		mesh.Clear ();
		mesh.vertices = finalVertices;
		mesh.uv = finalUV;
		mesh.triangles = newTris;
		mesh.RecalculateBounds ();
		mesh.RecalculateNormals ();
	}
}
