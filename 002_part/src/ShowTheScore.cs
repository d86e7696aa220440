/*
 * Shows the last race's score as a percentage text and as a chart whose _Cutoff shader value
 * sweeps in over two seconds. At 50% or more the player's animal cheers and totalWins goes up by
 * one. Below 50% the crocodile laughs instead, and the first audio source is swapped for the
 * second. Three seconds after load, Update leaves for the race chooser in training, otherwise for
 * the intros.
 */
using UnityEngine;
using SolreDex.FighterAnimals; 

using UnityEngine.SceneManagement;

public class ShowTheScore : MonoBehaviour {

    public GameObject titleText;

    public GameObject character;

    public GameObject[] players;

    public GameObject percentChart;

    private float maxCutoff;

    private bool isCroc;

    void Start () {
		StartMusic.StopMusic();

        int index = Globals.currentRace - 1;

        Debug.Log("Score score for level "+index);

        // With no race index (currentRace 0 or less) a fixed 55% is shown; otherwise the stored
        // fraction is truncated, so 0.736 shows as 73.
        int percent = (index)<0?55:(int)(Globals.levelScores[index]*100);

        titleText.GetComponent<MakeText>().CreateText("" + percent + "%");

        maxCutoff = (percent*1.0f)/100f;

        percentChart.GetComponent<Renderer>().material.SetFloat("_Cutoff",1.0f);

        Transform trans = character.transform;

        Globals.animalNumber = 0;

        int you = MainGame.YOUR_CAR;

        if (percent < 50) {
            isCroc = true;
            you = Globals.CROC;
        } else {
            int wins = PlayerPrefs.GetInt("totalWins",0);
            PlayerPrefs.SetInt("totalWins",wins+1);
        }

        GameObject player = players[you];

        Debug.Log("you=" + player.name);

        // With a custom character, the giraffe and the shown animal swap positions and rotations.
        if (Globals.customCharacter) {
            
            int giraffe = Globals.GIRAFFE;
            var position1 = players[giraffe].transform.position;
            var rotation1 = players[giraffe].transform.rotation;
            players[giraffe].transform.position = players[you].transform.position;
            players[giraffe].transform.rotation = players[you].transform.rotation;
            players[you].transform.position = position1;
            players[you].transform.rotation = rotation1;
        }

        if (you != Globals.GIRAFFE) {
            players[you].transform.position = players[you].transform.position + Vector3.up*.66f; // so they stand, not sit.
        }

        Animation anim = Globals.GetChild(player,"driver").GetComponent<Animation>();
		if (isCroc) {
			players[you].transform.position = players[you].transform.position + Vector3.up*.2f; // so they stand, not sit.
			anim["laughing"].wrapMode = WrapMode.Loop;
            anim.Play("laughing");
            GetComponents<AudioSource>()[0].Stop();
            GetComponents<AudioSource>()[1].Play();
        } else {
			anim["cheering2"].wrapMode = WrapMode.Loop;
            anim.Play("cheering2");
        }


    }

    void Update () {

        // rate is half of maxCutoff, so cutoff reaches maxCutoff after exactly two seconds; at 80%
        // it grows by 0.4 per second.
        float rate = maxCutoff/2;

        float cutoff = (Mathf.Min((Time.timeSinceLevelLoad*rate),maxCutoff));

        percentChart.GetComponent<Renderer>().material.SetFloat("_Cutoff", 1.001f-cutoff);

        // The colour runs from red toward green as cutoff grows: at 0.8 it is (0.36, 0.96, 0).
        percentChart.GetComponent<Renderer>().material.color = new Color((1f-cutoff*cutoff),cutoff*(2f-cutoff),0);

        if (Time.timeSinceLevelLoad > 3) {
            if (Transitions.gameType == Transitions.GAMETYPE.TRAINING) {
                Transitions.GotoLevel("ChooseRace");
            } else {
                Transitions.GotoLevel("Intros"); // next level
            }
        }
    }

}
