/*
 * Drives a zebra and lion chase scene. Public calls switch either animal between running and
 * look_back clips and set the group's MoveStraight speed, and EndScene loads Movies. Once the
 * group passes x 52.5, Update stops it every frame, moves the lion at speed 4 and crossfades the
 * zebra to standing.
 */
using UnityEngine;
using SolreDex.FighterAnimals;
using SolreDex.FighterAnimals.Hardware; 

public class StalkingMovie : MonoBehaviour {

    public GameObject zebra;

    public GameObject lion;

    public GameObject group;

    private Animation zebraAnim;

    private Animation lionAnim;


    void Start () {
        zebraAnim = zebra.GetComponent<Animation>();
        lionAnim = lion.GetComponent<Animation>();
    }

    public void EndScene() {
        Transitions.GotoLevel("Movies");
    }

    public void turnBack() {
        zebraAnim.CrossFade("look_back");
        group.GetComponent<MoveStraight>().speed = 0f;
    }

    public void lionBack() {
        lionAnim.CrossFade("look_back");
    }


    /// <summary>
    /// speed sets both the group's movement and the running clip rate, so 2 doubles both.
    /// </summary>
    public void walking(float speed = 1.0f) {
        group.GetComponent<MoveStraight>().speed = speed;
        zebraAnim["running"].speed = speed;
        zebraAnim.CrossFade("running");
    }

    public void lionWalking(float speed = 1f)
    {
        lionAnim["running"].speed = speed;
        lionAnim.CrossFade("running");
    }

    void Update () {
		
        if (group.transform.position.x > 52.5f) {
            group.GetComponent<MoveStraight>().speed = 0f;
            lion.GetComponent<MoveStraight>().speed = 4f;
            zebraAnim.CrossFade("standing");
        }
	}
}
