using UnityEngine;

public class translateuv : MonoBehaviour {

	public float acceleration = 0.01f;
	public Vector2 direction = new Vector2(1,0);

	Vector2 offset = Vector2.zero;

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		// Speed grows exponentially over time.
		direction = direction * ( 1 + Time.deltaTime * acceleration);
		offset = offset + Time.deltaTime * direction ;
		GetComponent<Renderer> ().material.SetTextureOffset ("_MainTex", offset);
	}
}
