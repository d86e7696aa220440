/*
 * Changes this renderer's material to a random colour from six every changeTime seconds. The first
 * change is delayed by an offset that grows with distance from the origin.
 */
using UnityEngine;

public class RandomColors : MonoBehaviour
{

    public float startOffset = 0;
    float startTime;
    public float changeTime = 1;

    Color[] colors = new Color[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };

    void Start()
    {
        // Overwrites any inspector value: a position of (4, 4) gives 32 / 32, so one extra second
        // before the first change.
        startOffset = (transform.position.x * transform.position.x + transform.position.y * transform.position.y) / 32f;
        startTime = Time.time + startOffset;

        nextColor();
    }

    void Update()
    {
        if (Time.time - startTime > changeTime)
        {
            nextColor();
            startTime = Time.time;
        }
    }

    void nextColor()
    {
        gameObject.GetComponent<Renderer>().material.color = colors[Random.Range(0, colors.Length)];
    }
}
