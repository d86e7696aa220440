/*
 * Reacts to triggers touching this object: colliders with TreeBend creak and bend on entry, a
 * collider named "snowman" is reported to Skiing, and diamond clones are counted and destroyed.
 */
using UnityEngine;

public class ballHitTree : MonoBehaviour {

	public AudioClip creak;

	void OnCollisionEnter(Collision collision) {
		Debug.Log("collision " + collision.collider.name );
	}

	void OnTriggerEnter (Collider c) {
		Debug.Log("trigger " + c.name );
		GameObject g = c.gameObject;
		if (g.GetComponent <TreeBend>()) {
			GetComponent <AudioSource>().PlayOneShot(creak);
			g.GetComponent <TreeBend>().Bend();
		}
		if (c.name == "snowman") {
			Skiing.instance.HitSnowman(c.gameObject);
		}
		// Gems are the copies of Skiing's diamond prefab; each one counts once.
		if (Skiing.instance && c.name == Skiing.instance.diamond.name + "(Clone)") {
			Skiing.instance.GotDiamond();
			Destroy(c.gameObject);
		}
	}
	void OnTriggerExit (Collider c) {
		Debug.Log("trigger " + c.name );
		GameObject g = c.gameObject;
		// Exit mirrors entry, so a tree stays bent only while the collider overlaps it.
		if (g.GetComponent <TreeBend>()) {
			g.GetComponent <TreeBend>().UnBend();
		}
	}

}
