/*
 * Shows a short intro for the current race. It displays a counter and the translated race name, or
 * Results after the eighth race, as canvas text for non-European languages and through MakeText
 * otherwise. It shows only the props named after the race. After three seconds, or on Jump after
 * one, it loads that race's scene once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Intros : MonoBehaviour {
    public GameObject[] itemHolders;
    public GameObject titleText;
    public GameObject canvas;
    public Text alternativeText;

    /// <summary>
    /// Guards against calling GotoLevel more than once.
    /// </summary>
    bool ended=false;

	// Use this for initialization
	void Start () {
        StartMusic.StopMusic();
        Globals.LoadLanguage();
        string textToShow = string.Empty;
        
        if(Globals.currentRace<8) {
            // For example, currentRace 0 shows "1/8" above the translated name.
            textToShow = (Globals.currentRace+1) + "/8\n" + Globals.T(Globals.GetThisRace());
        }
        else {
            textToShow = "Results";
        }

        bool nonEuro = Globals.nonEuropean(Globals.language);
        if(nonEuro) { 
            canvas.SetActive(true);
            alternativeText.text = textToShow;
        } else {
            titleText.GetComponent<MakeText>().CreateText(textToShow);
        }
        string toShow = Globals.GetThisRace();
        for(int a=0; a<itemHolders.Length; a++) {
            GameObject child = itemHolders[a];
            foreach(Transform trans in child.transform) {
                // Within each holder, only the child whose name equals the race name stays active.
                trans.gameObject.SetActive(trans.name==toShow);
            }
        }
	
	}
	
	// Update is called once per frame
	void Update () {
        if(Time.timeSinceLevelLoad>3f && !ended){
            ended=true;
            Transitions.GotoLevel(Globals.GetThisRace());
        } else if(Time.timeSinceLevelLoad>1f && !ended && Input.GetButtonDown("Jump") ) {
            ended=true;
            Transitions.GotoLevel(Globals.GetThisRace());
        }
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
            Transitions.GotoLevel(Globals.restartScreen);
        }
	}
}
