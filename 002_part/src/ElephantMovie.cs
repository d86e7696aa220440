/*
 * Public one-line actions for a scripted elephant scene: choosing the rendering camera, toggling
 * flame and water, cross-fading elephant poses (two of them with a roar), and loading the Movies
 * scene.
 */
using UnityEngine;

public class ElephantMovie : MonoBehaviour {
	public ParticleSystem water;
	public Camera[] cameras;
	public GameObject flame;
	public GameObject elephant;
	public AudioClip elephantRoar;
	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Enables only camera n and skips null entries. An n outside the array turns every camera off.
	/// </summary>
	public void ShowCamera(int n) {
		for(int i = 0; i < cameras.Length; i++) {
			if(cameras[i]!=null)
				cameras[i].enabled = (n==i);
		}
	}
	public void StartFire() {
		flame.SetActive(true);
	}
	public void StandPose() {
		elephant.GetComponent<Animation>().CrossFade("standing");
	}
	public void CheerPose() {
		elephant.GetComponent<Animation>().CrossFade("cheering2");
		Roar();
	}
	/// <summary>
	/// Stops emission and returns to standing while the water object stays active. StopWaterNoise
	/// deactivates it outright.
	/// </summary>
	public void StopWater() {
		water.Stop();
		StandPose();
	}
	public void StopWaterNoise() {
		water.gameObject.SetActive(false);
	}
	public void SpoutPose() {
		Roar();
		elephant.GetComponent<Animation>().CrossFade("spouting");
	}
	public void Exit() {
		Application.LoadLevel("Movies");
	}
	public void StopFire() {
		flame.SetActive(false);
	}
	public void Roar() {
		GetComponent<AudioSource>().PlayOneShot(elephantRoar);
	}
	public void StartWater() {
		water.gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
