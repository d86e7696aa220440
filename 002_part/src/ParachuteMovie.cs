/*
 * Switches between the parachute movie's cameras by activating one camera object and deactivating
 * others. The public methods let other objects cut between shots, and End returns to the Movies
 * menu.
 */
using UnityEngine;

public class ParachuteMovie : MonoBehaviour {

	public Camera planeCamera;
	public Camera fallCamera;
	public Camera parachuteCamera;
	public Camera insidePlaneCamera;

	// Use this for initialization
	void Start () {
		// Start shows the plane view and hides the parachute and inside views, leaving fallCamera
		// as it is in the scene.
		planeCamera.gameObject.SetActive(true);
		parachuteCamera.gameObject.SetActive(false);
		insidePlaneCamera.gameObject.SetActive(false);
	}

	public void FallCamera() 
	{
		planeCamera.gameObject.SetActive(false);
		fallCamera.gameObject.SetActive (true);
		parachuteCamera.gameObject.SetActive(false);
		insidePlaneCamera.gameObject.SetActive(false);
	}

	public void InsideCamera()
	{
		planeCamera.gameObject.SetActive(false);
		fallCamera.gameObject.SetActive (false);
		parachuteCamera.gameObject.SetActive(false);
		insidePlaneCamera.gameObject.SetActive(true);
	}

	public void ParachuteCamera()
	{
		planeCamera.gameObject.SetActive(false);
		fallCamera.gameObject.SetActive (false);
		parachuteCamera.gameObject.SetActive(true);
	}

	public void End()
	{
		Transitions.GotoLevel("Movies");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
