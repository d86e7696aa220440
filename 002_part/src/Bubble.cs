using UnityEngine;

public class Bubble : MonoBehaviour {

	int carNumber;

	// Use this for initialization
	void Start () {
	
	}

	public void ResetAnimation() {
	}

	/// <summary>
	/// Restarts the expand clip from its first frame at normal speed and stops any other clip.
	/// </summary>
	public void Expand(int N) {
		Debug.Log("EXPAND");
		// Stored but not read by anything in this class.
		carNumber = N;
		GetComponent<Animation>()["Bubble expand"].time = 0;
		GetComponent<Animation>()["Bubble expand"].normalizedSpeed = 1.0f;
		GetComponent<Animation>().Play("Bubble expand", PlayMode.StopAll);
	}

	
	// Update is called once per frame
	void Update () {
	}
}
