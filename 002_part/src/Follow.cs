/*
 * Keeps this object at a fixed horizontal offset from owner, taken at Start or zero when match is
 * set, while its own height stays unchanged.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public GameObject owner;
    public bool match = false;

    Vector3 offset;

    void Start()
    {
        offset = transform.position - owner.transform.position;
        if (match) offset = Vector3.zero;
    }

    void LateUpdate()
    {
        Vector3 pos = owner.transform.position + offset;
        pos.y = transform.position.y;
        transform.position = pos;
    }
}
