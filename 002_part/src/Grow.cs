/*
 * Grows the object uniformly each frame, more slowly as it gets bigger, and moves it to match.
 */
using UnityEngine;

public class Grow : MonoBehaviour
{
    private Vector3 startPos;
    private float startR;
    public GameObject croc;
    public float speed = 1f;

    void Start()
    {
        startPos = transform.position;
        startR = transform.localScale.y;
    }

    // Update is called once per frame
    void Update()
    {
        float r = transform.localScale.y;
        // Growth rate falls as r^(2/3), so at r = 8 it is speed/4 per second.
        transform.localScale += Vector3.one * Time.deltaTime * speed / Mathf.Pow(r,2f/3f);
        // Height follows half the scale, and x drifts left 0.7 per unit of growth.
        transform.position = new Vector3(startPos.x - (r - startR)*0.7f, r*0.5f+ startPos.y, transform.position.z);
    }
}
