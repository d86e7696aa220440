/*
 * Holds lobby data. PlayerInfo keeps a network player's ready flag, number and avatar. LobbyMember
 * keeps a name, filled flag, Steam ID, GameObject and a random start position.
 */
using Steamworks;
using UnityEngine;

public class PlayerInfo {
	public NetworkPlayer player;
	public bool ready = false;
	public int playerNumber;
	public Texture2D avatar = null;
	public bool largeAvatar = false;
}

public class LobbyMember {
	public string name;
	public bool filled = false;
	public GameObject man;
	public CSteamID steamID = (CSteamID)0;
	public Vector3 position;
	
  	// Use this for initialization
	public LobbyMember() {
		position = new Vector3(Random.Range(-10,10),Random.Range(-10,10),0);
  	}

	/// <summary>
	/// Puts the avatar in the second material of the man's "face" child, so that renderer needs at
	/// least two materials.
	/// </summary>
	public void SetTexture(Texture2D avatar) {
		if (avatar != null && man != null) {
			GameObject go = man.transform.Find("face").gameObject;
			if (go != null) {
				go.GetComponent<Renderer>().materials[1].mainTexture = avatar;
			}
		}
	}
	
}
