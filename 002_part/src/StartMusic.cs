using UnityEngine;

/// <summary>
/// Title music that keeps playing through the menus: one instance survives scene loads, and a
/// copy in a reloaded scene gives way to it. Events and movies call StopMusic.
/// </summary>
public class StartMusic : MonoBehaviour {

	static StartMusic instance;

	void Awake () {
		// Music already playing from an earlier scene carries on; this copy is not needed.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		if (instance != this) {
			return;
		}
		AudioSource source = GetComponent<AudioSource>();
		if (!source.isPlaying) {
			source.Play();
		}
	}

	/// <summary>
	/// Stops the music and removes the player, so the next title scene starts it again.
	/// </summary>
	public static void StopMusic() {
		if (instance == null) {
			return;
		}
		instance.GetComponent<AudioSource>().Stop();
		Destroy(instance.gameObject);
		instance = null;
	}
}
