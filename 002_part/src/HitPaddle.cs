using UnityEngine;

// Send the x position of where the ball hits the paddle
public class HitPaddle : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	
	}

    /// <summary>
    /// Sends the paddle's parent, the collider and the horizontal offset of the hit from the paddle
    /// centre.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Tennis.instance.PaddleHit(transform.parent.gameObject, other, (other.transform.position - transform.position).x);
    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
