using UnityEngine;

public class SetMaterialColor : MonoBehaviour {

    public Color color;

    // Use this for initialization
    void Start () {
        GetComponent<Renderer>().material.color = color;
    }

    void OnDrawGizmos()
    {
        Material m2 = new Material(GetComponent<Renderer>().sharedMaterial);
        m2.color = color;
        GetComponent<Renderer>().sharedMaterial = m2;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
