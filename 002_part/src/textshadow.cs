/*
 * Gives a TextMesh a black shadow by cloning its object four times, offset by off up, down, right
 * and left, and keeping the clones in step each frame. The clones get the shadow material and a z
 * offset of 0.1. Each clone is told through noShadow not to make shadows of its own before its own
 * Start runs, so the cloning does not repeat itself.
 */
using UnityEngine;

public class textshadow : MonoBehaviour {

	public static float off = 0.05f;
	/// <summary>
	/// Offsets are built once from off's initial value; changing off later does not move them.
	/// </summary>
	static Vector3[]		offsets = {new Vector3( 0,off,0), new Vector3 (0,-off,0), new Vector3 (off,0,0), new Vector3(-off,0,0)};
	public Material 		shadow_material;
	GameObject[] 		shadow = new GameObject[4];

	public bool hasShadow = true;
	public void noShadow()
	{
		hasShadow = false;
	}

	void Start () {

		if (hasShadow)
		{
			SetupShadows();
			// Update also applies the parent's scale, which SetupShadows does not.
			Update();
		}
	}

	void SetupShadows () {
		for (int i = 0; i < offsets.Length ; i++) {
			shadow[i] = GameObject.Instantiate (gameObject);
			shadow[i].GetComponent<textshadow>().noShadow ();
			shadow[i].transform.position 	= transform.position+offsets[i];
			shadow[i].transform.rotation 	= transform.rotation;
			shadow[i].transform.localScale	= transform.localScale;
			shadow[i].GetComponent<TextMesh>().offsetZ = 0.1f;
			shadow[i].GetComponent<Renderer>().material = shadow_material;
			shadow[i].GetComponent<Renderer>().material.color = Color.black;
		}

	}

	public void TransformShadows() {
		for (int i = 0; i < offsets.Length ; i++) {
			if (shadow[i] != null) {
			shadow[i].transform.rotation 	= transform.rotation;
			shadow[i].transform.localScale	= transform.localScale;
			}
		}
	}

	public void SetShadowText(string s) {
		if (hasShadow)
		{
			for (int i = 0; i < offsets.Length; i++) {
				if (shadow[i] != null) {
					shadow[i].GetComponent<TextMesh>().text = s;
				}
			}
		}
	}

	void Update () {
		if (hasShadow)
		{
			for (int i = 0; i < offsets.Length; i++) {
				if (shadow[i] != null) {
					shadow[i].transform.position = transform.position + offsets[i];
					if (transform.parent != null) {
						// The clones are made without a parent, so the parent's scale is
						// multiplied in; e.g. local scale 1 under a parent of 2 gives clones a
						// scale of 2.
						shadow[i].transform.localScale = Vector3.Scale(transform.localScale, transform.parent.localScale);
					} else {
						shadow[i].transform.localScale	= transform.localScale;
					}

					shadow[i].transform.rotation = transform.rotation;
					if (shadow[i].GetComponent<TextMesh>().text != GetComponent<TextMesh>().text)
					shadow[i].GetComponent<TextMesh>().text = GetComponent<TextMesh>().text;
					shadow[i].GetComponent<Renderer>().material.color = Color.black;
				}
			}
		}

	}
}
