/*
 * Holds the type string that EggSmasher assigns and FollowMouse reads when slicing.
 */
using UnityEngine;

public class eggprops : MonoBehaviour
{
    public string type = string.Empty;

    public void Start()
    {
	}
	
    public void Update()
    {
	}
}
