using UnityEngine;

public class SetMaterialColor : MonoBehaviour {

    public Color color;
    Material m2;

    // Use this for initialization
    void Start () {
        GetComponent<Renderer>().material.color = color;
    }

    void OnDrawGizmos()
    {
        // The copy is made once and reused on later draws.
        if (m2 == null) m2 = new Material(GetComponent<Renderer>().sharedMaterial);
        m2.color = color;
        GetComponent<Renderer>().sharedMaterial = m2;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
