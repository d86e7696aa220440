/*
 * Destroys its game object once it falls below a height of -11.
 */
using UnityEngine;

public class Apple : MonoBehaviour
{
    public void Start() 
    {
	}
	
    public void Update() 
    {	
		if (transform.position.y<-11) Destroy(gameObject);
	}
}
