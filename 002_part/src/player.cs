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

		// Throws if the other collider has no Rigidbody.
		Debug.Log("" + collision.rigidbody.name );		
		Hurdles.instance.HitObject(collision);

	}
}
