using UnityEngine;

public class GameInfo : MonoBehaviour
{
    public GameObject[] hide;

    public Material groundMaterial;
    public Material mapMaterial;
    public GameObject plane; // Plane to replace the mesh on

    public string raceName = "Race X";
    public bool hasShadows;
    public float resetHeight = -1;   // Vertical lower bound before player emerges at beginning
    public bool  useMapColors;
    public float planeHeight = -1;  // To get the platform at the right level
    public float mapScale = 1.0f;
    public Vector2 mapOffset = Vector2.zero;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	/// <summary>
	/// Applies the ground material at run time and sets the plane to planeHeight.
	/// </summary>
	public void SetGroundMaterial()
    {

        if (plane != null)
        {
            plane.GetComponent<Renderer>().material = groundMaterial;
            plane.transform.localPosition = new Vector3(plane.transform.localPosition.x, planeHeight, plane.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Runs in the editor so the scene view shows the same material and height; uses sharedMaterial
    /// so no per-object material copy is made there.
    /// </summary>
    void OnDrawGizmos()
    {
        if (plane != null)
        {
            plane.GetComponent<Renderer>().sharedMaterial = groundMaterial;
            plane.transform.localPosition = new Vector3(plane.transform.localPosition.x, planeHeight, plane.transform.localPosition.z);
        }
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
