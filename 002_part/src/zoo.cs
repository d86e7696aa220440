using UnityEngine;

public class zoo : MonoBehaviour {

	public Camera[] cameras;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	
	}

	public void ToCamera(int n)
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			// Enables only camera n. An out-of-range n turns every camera off.
			cameras[i].GetComponent<Camera>().enabled = (i == n);
		}
	}
}
