/*
 * Follows the owner at the offset measured in Start, or exactly on it when match is set, updating
 * in LateUpdate after the owner has moved.
 */
using UnityEngine;

public class PoleFollow : MonoBehaviour {

    public GameObject owner;
    public bool match = false;

    Vector3 offset;

	// Use this for initialization
	void Start () {
        offset = transform.position - owner.transform.position;
        if (match)
            offset = Vector3.zero;
	}
	
	// Update is called once per frame
	void LateUpdate () {
        float jumpY = 3.46f;
        Vector3 pos = owner.transform.position + offset;
        // Only half of any height change away from 3.46 is followed; for example, a target y of
        // 5.46 gives 4.46.
        pos.y = (pos.y - jumpY) * .5f + jumpY;
        transform.position = pos;

        Vector3 diff = owner.transform.position - transform.position;
        float CAMERA_ANGLE = Mathf.Atan2(diff.y, diff.z) * 180 / Mathf.PI;
    }
}
