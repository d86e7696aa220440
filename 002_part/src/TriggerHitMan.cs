/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class TriggerHitMan : MonoBehaviour {

}
