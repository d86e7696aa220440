/*
 * Ties this object's audio pitch and volume to the main camera's height.
 */
using UnityEngine;

public class Fishing : MonoBehaviour {

	public GameObject mainCamera;
	AudioSource audios;


	// Use this for initialization
	void Start () {
		Debug.Log(mainCamera.transform.position);
		audios = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		float h = mainCamera.transform.position.y;
		float minRange = 0.25f;
		// A height of -15 maps to the minimum and 15 to 1; at 0, pitch is 0.625 and volume is
		// 0.75.
		audios.pitch = ((h + 15)/30) * (1 - minRange) + minRange;
		float minVol = 0.5f;
		audios.volume = ((h + 15)/30) * (1 - minVol) + minVol;
	}

	public void EndScene() {
		Transitions.GotoLevel("Movies");
	}
}
