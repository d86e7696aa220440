/*
 * Holds public steps for a cutscene that switch between cameras, start the music, show two eye
 * objects, play a named animation on the giraffe, or load the Movies level. mainCamera, camera1
 * and camera2 are toggled through their enabled flags, while camera3 and camera10 are shown and
 * hidden by activating their GameObjects.
 */
using UnityEngine;

public class Direct2001 : MonoBehaviour {

	public GameObject giraffe;
	public Camera mainCamera, backgroundCamera;
	public Camera camera1;
	public Camera camera2;
	public Camera camera3,camera10;

	public GameObject music;
	public GameObject eye1,eye2;
	
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}



	public void StartMusic()
	{
			music.GetComponent<AudioSource>().Play();
	}

	public void ShowCamera1() {
		mainCamera.enabled = false;
		camera1.enabled = true;
		camera2.enabled = false;
	}

	public void ShowCamera2() {
		mainCamera.enabled = false;
		camera1.enabled = false;
		camera2.enabled = true;
	}

	public void ShowMainCamera() {
		mainCamera.enabled = true;
		camera1.enabled = false;
		camera2.enabled = false;
	}

	public void ShowCamera3() {
		mainCamera.enabled = false;
		camera1.enabled = false;
		camera2.enabled = false;
		backgroundCamera.enabled = false;
		// backgroundCamera is turned off only here, and camera3 comes on by activating its
		// GameObject, unlike the first three cameras.
		camera3.gameObject.SetActive(true);
	}

	public void ShowCamera10() {
		// camera10 replaces camera3; the other cameras are left as ShowCamera3 set them.
		camera3.gameObject.SetActive(false);
		camera10.gameObject.SetActive(true);
	}
	public void ShowSpiralEyes() {
		Debug.Log("Show Spiral Eyes");
		eye1.SetActive(true);
		eye2.SetActive(true);
	}

	public void SetGiraffeAnimation(string s) {
		giraffe.GetComponent<Animation>().Play(s);
	}
	public void Exit() {
		Application.LoadLevel("Movies");
	}
}
