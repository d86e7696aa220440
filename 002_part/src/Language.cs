/*
 * Builds a language menu. Start finds the index of Globals.language, creates a button for each
 * entry of Globals.localLanguages except the last, and gives the current one first selection. A
 * button click stores its index, and OK applies Globals.languages at that index, rebuilds the
 * dictionary and goes to the title screen. A raycast backButton and Escape/Back also return there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Language : MonoBehaviour {
	public GameObject leftGUI;
	public Camera GUICamera;
	public AudioClip click;

    public Canvas canvas;
    public GameObject panel;
    public Button buttonPrefab;
    public EventSystem eventSystem;

    string [] options;
	int selected;
	int lastSelected;

	// Use this for initialization
	void Start () {
        Globals.LoadLanguage();
        Debug.Log(""+Globals.localLanguages.Length);
	    for(int a=0; a<Globals.languages.Length; a++) {
		    if(Globals.language==Globals.languages[a]) {
			    // If no language matches, selected stays 0.
			    lastSelected = selected = a;
		    }
	    }
        // The same index addresses languages and localLanguages here and in OK, so the two arrays
        // are read in parallel.
        options = new string[Globals.localLanguages.Length-1];
        for(int a=0; a<options.Length; a++) {
		    options[a] = Globals.localLanguages[a];
            Button button = Instantiate(buttonPrefab);
            button.name = "Language Button";
            button.GetComponentInChildren<Text>().text = options[a];
            // A per-iteration copy, since a lambda would otherwise capture the single shared loop
            // variable and see its final value.
            int capture=a;
            button.onClick.AddListener(() => { ButtonClicked(capture); });
            // Passing false keeps the prefab's local layout instead of its world position.
            button.transform.SetParent(panel.transform, false);
            if(a==selected)
            {
                eventSystem.firstSelectedGameObject=button.gameObject;
            }
        }
        if(!Cursor.visible) {
            canvas.GetComponent<GraphicRaycaster>().enabled=false;
        }
	}

    // Update is called once per frame
    void Update () {
        // Mouse raycasts on the canvas are on only while the cursor is visible.
        canvas.GetComponent<GraphicRaycaster>().enabled=Cursor.visible;
        MainGame.AlignGUI(GUICamera, leftGUI, null, 10f);
        if (Input.GetButtonDown("Click")) {
            // Plays the click sound on press when a language button is selected; the change itself
            // comes through onClick.
            if(EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.name=="Language Button") {
                GetComponent<AudioSource>().PlayOneShot(click);
            }
            Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject.name == "backButton") {
                    GetComponent<AudioSource>().PlayOneShot(click);
                    // The back button shows its pressed state on button down and navigates only on
                    // release.
                    hitObject.GetComponent<CustomButton1>().ClickDown();
                }
            }
        }
        if (Input.GetButtonUp("Click")) {
            Ray ray = GUICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject.name == "backButton") {
                    hitObject.GetComponent<CustomButton1>().ClickUp();
                    Transitions.GotoLevel("TitleScreen");
                    return;
                }
            }
        }
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
            Transitions.GotoLevel("TitleScreen");
        }
	}
    public void ButtonClicked(int i)
    {
        Debug.Log("Button Clicked "+i);
        selected = i;
        OK();
    }
	void OnGUI() {
	}
	void OK() {
		Globals.language=Globals.languages[selected];
		Globals.SetupDictionary();
        	Transitions.GotoLevel("TitleScreen");
	}
}
