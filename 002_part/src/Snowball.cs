/*
 * Grows the snowball by 0.25 scale per second and scales its captured child inversely, so captured
 * objects keep roughly their size. The elephant fighter entering it is captured and stops the
 * skier's steering. Only the first nine trees are captured.
 */
using UnityEngine;
using SolreDex.FighterAnimals.Hardware; 

public class Snowball : MonoBehaviour {

    private GameObject captured;

    private int numCaptured;

    void Start () {
        captured = Globals.GetChild(gameObject,"captured");
    }

    private float scale = 1.0f;

    private float increase = 0.25f;


    void FixedUpdate() {
        
        var scaleNow = transform.localScale.x;

        captured.transform.localScale = Vector3.one/scaleNow;

        scale += Time.fixedDeltaTime*increase;

        transform.localScale =Vector3.one*scale;
    }
	void Update () {
	
	}

    void OnTriggerEnter(Collider c) {
        if (c.name == "Fighter 4 Elephant") {
            c.gameObject.transform.SetParent(captured.transform,true);

            Skiing.instance.inSnowball = true;
        }
        if (c.name == "tree") {
            ++numCaptured;
            if (numCaptured < 10) {
            c.gameObject.transform.SetParent(captured.transform,true);
            }

        }
    }
}
