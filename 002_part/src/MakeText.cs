/*
 * Builds 3D text with FlyingText and attaches it under this object, optionally on Start.
 */
using UnityEngine;

public class MakeText : MonoBehaviour {

	[TextArea(3,10)]
	public string theText;
	public bool createOnPlay = true;
	
	[Range(0, 10)]
	public float textSize = 2.0f;
	public float depth = 0.5f;
	
	// Use this for initialization
	void Start () {

		if (createOnPlay) {
			CreateText(theText);
		}
	}
	
	
	public void CreateText(string theText) {
		
		GameObject go;
		// With at least two materials on this renderer, the first two plus the size and depth
		// settings are passed on; otherwise the FlyingText overload without them is used.
		if (GetComponent<Renderer>() != null && GetComponent<Renderer>().materials.Length >= 2) {
			go = FlyingText.GetObject(theText, GetComponent<Renderer>().materials[0], GetComponent<Renderer>().materials[1], textSize, depth, FlyingText.defaultResolution, Vector3.zero, Quaternion.identity);
		} else {
			go  = FlyingText.GetObject(theText, Vector3.zero, Quaternion.identity);
		}
		go.transform.SetParent(transform, false);
	}
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
