/*
 * Runs in a movie scene: at start it sets the stats object's unlockedAMovie flag, and Escape or
 * Back returns to the Movies menu, through Transitions when a Main Camera object exists and by
 * loading directly otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovieScreen : MonoBehaviour {

	static SteamStatsAndAchievements stats = null;

	// Use this for initialization
	void Start () {
		stats = FindObjectOfType<SteamStatsAndAchievements>();
		if (stats == null) {
			Debug.Log ("Stats not found");
		} else {
			//We have watched a movie!
			stats.unlockedAMovie = true;
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
			if (GameObject.Find("Main Camera") != null) {
				Debug.Log("" +GameObject.Find("Main Camera"));
				Transitions.GotoLevel("Movies");
			} else {
				Application.LoadLevel("Movies");
			}
		}
	}
}
