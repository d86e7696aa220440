using UnityEngine;

public class EasterEgg1 : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Looks up the stats object but does nothing with it.
		SteamStatsAndAchievements achievements
			= GameObject.FindObjectOfType<SteamStatsAndAchievements>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
