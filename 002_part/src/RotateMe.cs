using UnityEngine;

public class RotateMe : MonoBehaviour {

    public Vector3 AXIS = Vector3.up;
    public float speed = 1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // speed is in the units RotateAroundLocal expects, applied per second about the local
        // AXIS.
        transform.RotateAroundLocal(AXIS, Time.deltaTime * speed);
	}
}
