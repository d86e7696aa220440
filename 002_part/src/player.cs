using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class player : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {

		// Only bodies with a Rigidbody are obstacles; static scenery such as the ground is not.
		if (collision.rigidbody == null) return;
		Debug.Log("" + collision.rigidbody.name );		
		Hurdles.instance.HitObject(collision);

	}
}
