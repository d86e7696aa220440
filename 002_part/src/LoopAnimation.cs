using UnityEngine;

public class LoopAnimation : MonoBehaviour {

    // Use this for initialization
    void Start() {
        // Loops every clip on this object, not a single named clip.
        GetComponent<Animation>().wrapMode = WrapMode.Loop;
    }

    // Update is called once per frame
    void Update() {

    }
}
