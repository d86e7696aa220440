using UnityEngine;

/// <summary>
/// One tennis player: its animation, the walk it makes between serves (from, to) and what it is
/// doing, with when that began. A value type, so SetMode must be called on the stored field.
/// </summary>
public struct Player {
	public enum MODE { NOTHING, HITTING_BALL };

	public Animation anims;
	public Vector3 from;
	public Vector3 to;
	public MODE mode;
	public float timeOfModeStart;
	/// <summary>
	/// How long the mode is meant to last, in seconds.
	/// </summary>
	public float lengthOfMode;

	public void SetMode(MODE m, float length) {
		mode = m;
		lengthOfMode = length;
		timeOfModeStart = Time.time;
	}
}
