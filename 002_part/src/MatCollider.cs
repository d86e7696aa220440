/*
 * Forwards collisions with the mat to PoleVault.instance: HitMat on contact and LeaveMat on
 * separation. It does so only when that instance is set, and logs the other collider's name.
 */
using UnityEngine;

public class MatCollider : MonoBehaviour {
    void OnCollisionEnter(Collision other) {
        string n = other.collider.name;
        if(PoleVault.instance) {
            PoleVault.instance.HitMat(other);
        }
        Debug.Log("OnCollisionEnter "+n);
    }
    void OnCollisionExit(Collision other) {
        string n = other.collider.name;
        Debug.Log("OnCollisionExit "+n);
        if(PoleVault.instance)
        {
            PoleVault.instance.LeaveMat(other);
        }
    }
}
