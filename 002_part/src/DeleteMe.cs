using UnityEngine;

/// <summary>
/// Calls Destroy on its own object when DestroyMe is invoked, for example by an animation event.
/// </summary>
public class DeleteMe : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void DestroyMe() {
		Destroy(gameObject);
	}
}
