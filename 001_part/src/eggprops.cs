using UnityEngine;

public class eggprops : MonoBehaviour
{
    public string type;
    /// <summary>
    /// Empty until the spawner sets one of the four type names.
    /// </summary>
    public eggprops()
    {
        type = string.Empty;
    }

    public void Start()
    {
	}
	
    public void Update()
    {
	}
}
