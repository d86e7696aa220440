/*
 * Holds a set of animal bodies frozen in place until TurnOnGravity releases them, and offers
 * public actions for switching cameras, playing a sound or a giraffe animation, and loading the
 * Movies scene.
 */
using UnityEngine;

public class Balancing : MonoBehaviour {

	public GameObject[] animals;
	public Camera[] cameras;
	public GameObject giraffe;
	
	// Use this for initialization
	void Start () {
		for (int n = 0; n < animals.Length; n++) {
			// Gravity and collisions start off, so the animals hang where they were placed.
			animals[n].GetComponent<Rigidbody>().useGravity = false;
			animals[n].GetComponent<Rigidbody>().detectCollisions = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void End() {
		Application.LoadLevel("Movies");
	}

	public void GiraffeCheer() {
		giraffe.GetComponent<Animation>().CrossFade("cheering2");
	}

	public void ToCamera(int n) {
		for (int c = 0; c < cameras.Length; c++) {
			// Only camera n stays enabled; an n outside the array disables every camera.
			cameras[c].GetComponent<Camera>().enabled = (c == n);
		}
	}
	
	public void ElphantSound() {
		GetComponent<AudioSource>().Play();
	}

	public void TurnOnGravity() {
		for (int n = 0; n < animals.Length; n++) {
			// The object named giraffe2 keeps gravity off but still gets its collisions back.
			if (animals[n].name != "giraffe2") {
				animals[n].GetComponent<Rigidbody>().useGravity = true;
			}
			animals[n].GetComponent<Rigidbody>().detectCollisions = true;

			if (animals[n].GetComponent<Animation>() != null) {
				animals[n].GetComponent<Animation>().CrossFade("running");
			}
		}
	}
}
