// Stand-in for the FlyingText3D text-mesh asset (class FlyingText), with only what the game
// calls: GetObject makes a GameObject named for the text, holding it in a TextMesh.
// Materials, size, depth and resolution are accepted but not used.
using UnityEngine;

public class FlyingText {
	public static int defaultResolution = 5;

	public static GameObject GetObject(string text, Material frontMaterial, Material edgeMaterial, float size, float depth, int resolution, Vector3 position, Quaternion rotation) {
		return GetObject(text, position, rotation);
	}

	public static GameObject GetObject(string text, Vector3 position, Quaternion rotation) {
		GameObject go = new GameObject(text);
		go.AddComponent<TextMesh>().text = text;
		go.transform.position = position;
		go.transform.rotation = rotation;
		return go;
	}
}
