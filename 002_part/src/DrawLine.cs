using UnityEngine;

[ExecuteInEditMode]
public class DrawLine : MonoBehaviour {
	public GameObject start,end;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<LineRenderer>().SetPosition(0,start.transform.position);
		GetComponent<LineRenderer>().SetPosition(1,end.transform.position);
	}
}
