// Stand-in for the SteamManager script the game expects (global namespace): a MonoBehaviour that
// starts the Steam stand-in once, survives scene loads and pumps the Steam callbacks every frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour {
	static SteamManager instance;
	static bool initialized;

	/// <summary>True once a SteamManager has woken and SteamAPI.Init succeeded.</summary>
	public static bool Initialized {
		get { return initialized; }
	}

	/// <summary>Test-side only: forgets the kept instance, so a new SteamManager can start.</summary>
	public static void ResetForTests() {
		instance = null;
		initialized = false;
	}

	void Awake() {
		// Only the first SteamManager is kept; later copies stay idle.
		if (instance != null)
			return;
		instance = this;
		DontDestroyOnLoad(gameObject);
		initialized = SteamAPI.Init();
		if (!initialized)
			Debug.Log("SteamAPI.Init failed");
	}

	void Update() {
		if (instance != this || !initialized)
			return;
		SteamAPI.RunCallbacks();
	}
}
