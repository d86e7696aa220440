/*
 * Moves this object each frame to owner's position plus an offset on all three axes; Setup
 * recomputes the offset from current positions, or zero when match is set.
 */
using UnityEngine;

public class FollowAll : MonoBehaviour
{
    public GameObject owner;
    public bool match = false;

    Vector3 offset;

    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        offset = transform.position - owner.transform.position;
        if (match) offset = Vector3.zero;
    }

    void Update()
    {
        Vector3 pos = owner.transform.position + offset;
		transform.position = pos;
    }
}
