using UnityEngine;

public class Billboards : MonoBehaviour {

	/// <summary>
	/// Static fields, shared by every instance.
	/// </summary>
	public static Camera camera1, camera2;

	public static Billboards instance;

	// Use this for initialization
	void Start () {
		// The last instance to start becomes the shared one.
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Copies the camera's rotation to each direct child, so they turn with it instead of pointing
	/// at its position.
	/// </summary>
	public void FaceCamera(Camera cam) {
		foreach (Transform t in transform) {
			t.rotation = cam.transform.rotation;
		}
	}
}
