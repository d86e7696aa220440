/*
 * Plays the shark's bite clip at 1.5 times normal speed. Each BiteBoard call plays a crunch, swaps
 * an intact diving board for its bitten model and reports the board to Diving.instance. MakeFall
 * forwards to Diving, and ShortSplash only plays a sound.
 */
using UnityEngine;

public class Shark : MonoBehaviour {
	public GameObject shark;
	public GameObject divingBoard1;
	public GameObject divingBoard2;
	public GameObject divingBoard3;
	public GameObject divingBoardBitten1;
	public GameObject divingBoardBitten2;
	public GameObject divingBoardBitten3;

	public AudioClip crunch;
	public AudioClip shortSplash;



	void Start () {
		shark.GetComponent<Animation>()["bite"].speed=1.5f;
	}
	
	public void ShortSplash() {
		GetComponent<AudioSource>().PlayOneShot(shortSplash);
	}

	public void MakeFall() {
		Diving.instance.MakeFall();
	}

	public void Bite() {
		Debug.Log("Bite!");

		shark.GetComponent<Animation>().Play("bite");
	}

	public void BiteBoard1 ()
	{
				GetComponent<AudioSource>().PlayOneShot(crunch);
		divingBoard1.SetActive(false);
		divingBoardBitten1.SetActive(true);
		// Boards are reported to Diving with zero-based indices, so board 1 is 0 and board 3 is 2.
		Diving.instance.BoardBitten(0);

	}

	public void BiteBoard2 ()
	{
		GetComponent<AudioSource>().PlayOneShot(crunch);
		divingBoard2.SetActive(false);
		divingBoardBitten2.SetActive(true);
		Diving.instance.BoardBitten(1);
		
	}

	public void BiteBoard3 ()
	{
		GetComponent<AudioSource>().PlayOneShot(crunch);
		divingBoard3.SetActive(false);
		divingBoardBitten3.SetActive(true);
		Diving.instance.BoardBitten(2);
		
	}

	void Update () {
	
	}
}
