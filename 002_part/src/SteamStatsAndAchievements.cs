using UnityEngine;
using Steamworks;

/// <summary>
/// Persistent holder of the achievement flags. Scenes set a flag; Update turns each newly set
/// flag into a Steam achievement and stores the stats.
/// </summary>
public class SteamStatsAndAchievements : MonoBehaviour {

	public bool skiingPro, divingPro, dartsPro, hurdlesPro, tennisPro, polevaultPro,
		trampoliningPro, gymnnasticsPro, completedARace, unlockedAMovie, wonGame;

	/// <summary>
	/// Steam achievement ids, in the order of Flags().
	/// </summary>
	static readonly string[] ACHIEVEMENTS = new string[] { "skiingPro", "divingPro", "dartsPro",
		"hurdlesPro", "tennisPro", "polevaultPro", "trampoliningPro", "gymnnasticsPro",
		"completedARace", "unlockedAMovie", "wonGame" };

	static SteamStatsAndAchievements instance;

	/// <summary>
	/// Which flags have already reached Steam.
	/// </summary>
	bool[] stored = new bool[ACHIEVEMENTS.Length];

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	bool[] Flags () {
		return new bool[] { skiingPro, divingPro, dartsPro, hurdlesPro, tennisPro, polevaultPro,
			trampoliningPro, gymnnasticsPro, completedARace, unlockedAMovie, wonGame };
	}

	void Update () {
		if (!SteamManager.Initialized) {
			return;
		}
		bool[] flags = Flags();
		bool changed = false;
		for (int i = 0; i < flags.Length; i++) {
			if (flags[i] && !stored[i]) {
				SteamUserStats.SetAchievement(ACHIEVEMENTS[i]);
				stored[i] = true;
				changed = true;
			}
		}
		if (changed) {
			SteamUserStats.StoreStats();
		}
	}

	/// <summary>
	/// Clears every flag here and every achievement on Steam.
	/// </summary>
	public static void ResetAchievements () {
		SteamStatsAndAchievements stats = instance != null ? instance : FindObjectOfType<SteamStatsAndAchievements>();
		if (stats != null) {
			stats.skiingPro = stats.divingPro = stats.dartsPro = stats.hurdlesPro = false;
			stats.tennisPro = stats.polevaultPro = stats.trampoliningPro = stats.gymnnasticsPro = false;
			stats.completedARace = stats.unlockedAMovie = stats.wonGame = false;
			stats.stored = new bool[ACHIEVEMENTS.Length];
		}
		if (SteamManager.Initialized) {
			foreach (string achievement in ACHIEVEMENTS) {
				SteamUserStats.ClearAchievement(achievement);
			}
			SteamUserStats.StoreStats();
		}
	}
}
