/*
 * Shuffles the six hurdle height factors at start and multiplies the y scale of children hurdle
 * (0) to hurdle (5) by them, so each run orders the hurdles differently.
 */
using UnityEngine;

public class MultiJump : MonoBehaviour {

	float[] heights = {1,2,2,2,2,3};

	// Use this for initialization
	void Start () {
		RandomizeArray(heights);
		for (int i=0; i<6; i++) {
			GameObject child = Globals.GetChild(this.gameObject,"hurdle ("+i+")");
			Vector3 scale = child.transform.localScale;
			child.transform.localScale = new Vector3(scale.x,scale.y*heights[i],scale.z);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	private static void RandomizeArray(float[] arr) {
		for (int i = arr.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
				float tmp = arr[i];
				arr[i] = arr[j];
				arr[j] = tmp;
		}
	}
}
