/*
 * Plays a columns by rows sprite sheet at framesPerSecond, left to right from the top row. When
 * destroyWhenDone is set, it destroys the object once the cycle wraps.
 */
using UnityEngine;

public class SpriteSheet : MonoBehaviour {

	public int columns = 5;
	public int rows = 5;
	public float framesPerSecond = 24f;
	public bool destroyWhenDone;
	int lastIndex;
	float startTime;
	void Start() {
		startTime = Time.time;
		GetComponent<Renderer>().material.SetTextureScale ("_MainTex", new Vector2 (1.0f / columns, 1.0f / rows));
	}

	void Update() {
		int index = (int)((Time.time - startTime) * framesPerSecond);

		index = index % (columns * rows);

		if (index < lastIndex && destroyWhenDone) {
			GameObject.Destroy(gameObject);
			return;
		}
		lastIndex = index;
		Vector2 size = new Vector2 (1.0f / columns, 1.0f / rows);

		var iColumn = index % columns;
		var iRow = index / columns;

		// Texture v starts at the bottom, so row 0 sits one row height below 1: in a 5 by 5 sheet,
		// frame 7 is column 2, row 1, offset (0.4, 0.6).
		Vector2 offset = new Vector2 (iColumn * size.x, 1.0f - size.y - iRow * size.y);
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", offset);



		GetComponent<Renderer>().material.SetTextureScale ("_MainTex", size);
	}
}
