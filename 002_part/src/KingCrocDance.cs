/*
 * Plays the closing celebration. After a win, the player's own animal swaps places and roles with
 * the king croc. While WALKING the croc moves along +z at walkSpeed and the other animals play
 * trumpets. The first frame its z is below -1, it starts dancing, the band stands, the carpet
 * colour cycles, cameras rotate every four seconds and a sound plays. When that sound stops, or on
 * Escape/Back, it returns to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingCrocDance : MonoBehaviour {
    public GameObject kingCroc;
    public AudioClip kingcroc;
    public GameObject[] animals;
    public GameObject carpet;
    public float walkSpeed = 1f;

    float timeOfDanceMove=8f;
    enum MODE {WALKING, DANCING, DONE};
    /// <summary>
    /// Starts as WALKING, the enum's first value.
    /// </summary>
    MODE mode;
    public Camera[] cameras;
    int camNum=0;
    float timeSinceLastCameraChange;
    float startOfDance;
    int danceMove=0;
    // Use this for initialization
    void Start () {

        int your = MainGame.YOUR_CAR;

        // After a win the two objects swap positions and facings. The references are swapped too,
        // so from here on kingCroc names your animal and the band slot holds the croc.
        if(Globals.win) {
            animals[your].SetActive(true);
            Vector3 offsetPos = Vector3.up*1f;
            Vector3 swap = kingCroc.transform.position;
            kingCroc.transform.position = animals[your].transform.position;
            animals[your].transform.position = swap;
            kingCroc.transform.eulerAngles = new Vector3(0,0,0);
             animals[your].transform.eulerAngles = new Vector3(0,180,0);
            GameObject yourAnimal = animals[your];
            animals[your] = kingCroc;
            kingCroc = yourAnimal;
        }
        // Expects six animals with a driver child; the whole Animation is set to loop, not just
        // one clip.
        for(int a=0; a<6; a++) {
            Animation anims = Globals.GetChild(animals[a],"driver").GetComponent<Animation>();
            if(anims["playing_trumpet"]) {
                anims.wrapMode=WrapMode.Loop;
                anims.Play("playing_trumpet");
            }
        }
        Globals.GetChild(kingCroc,"driver").GetComponent<Animation>()["running"].wrapMode=WrapMode.Loop;
        Globals.GetChild(kingCroc,"driver").GetComponent<Animation>().Play("running");
    }
    // Update is called once per frame
    void Update () {
        if(mode==MODE.WALKING) {
            kingCroc.transform.position += 
                Vector3.forward*Time.deltaTime*walkSpeed;
        }
        // danceMove flips each time: the first dance uses dancing, at 8 s it becomes 1 and plays
        // dancing2, and at 16 s it returns to dancing.
        if(mode==MODE.DANCING && Time.time-startOfDance>=timeOfDanceMove) {
            startOfDance = Time.time;
            Animation anims = Globals.GetChild(kingCroc,"driver").GetComponent<Animation>();
            danceMove = 1-danceMove;
            if(danceMove==0) {
                if(anims["dancing"]) {
                    anims["dancing"].wrapMode=WrapMode.Loop;
                    anims.CrossFade("dancing");
                }
            }
            else {
                if(anims["dancing2"]) {
                    anims["dancing2"].wrapMode=WrapMode.Loop;
                    anims.CrossFade("dancing2");
                }
            }
        }
        // Entered once, since mode leaves WALKING here.
        if(kingCroc.transform.position.z<-1f && mode == MODE.WALKING) {
            mode = MODE.DANCING;
            Animation anims = Globals.GetChild(kingCroc,"driver").GetComponent<Animation>();
            if(anims["dancing"]) {
                anims["dancing"].wrapMode=WrapMode.Loop;
                anims.CrossFade("dancing");
            }
            startOfDance=Time.time;
            carpet.GetComponent<ColorCycle>().enabled=true;
            for(int a=0; a<6; a++) {
                Animation anims2 = Globals.GetChild(animals[a],"driver").GetComponent<Animation>();
                if(anims2["standing"]) {
                    anims2.wrapMode=WrapMode.Loop;
                    anims2.CrossFade("standing");
                }
            }
            GetComponent<AudioSource>().PlayOneShot(kingcroc);
            // Camera switching is timed from the start of the dance.
            timeSinceLastCameraChange = Time.time;
        }
        if(mode==MODE.DANCING && Time.time-timeSinceLastCameraChange>4f) {
            // Moves to the next camera index, wrapping around; with three cameras it goes 1, 2, 0.
            // Only that camera stays enabled.
            camNum = (camNum+1) % cameras.Length;
            for(int a=0; a<cameras.Length; a++) {
                cameras[a].enabled = a==camNum;
            }
            timeSinceLastCameraChange = Time.time;
        }
        // The dance lasts as long as the one-shot sound keeps the AudioSource playing.
        if(mode==MODE.DANCING && GetComponent<AudioSource>().isPlaying==false) {
            mode = MODE.DONE;
            Transitions.GotoLevel("TitleScreen");
        }
        if(mode==MODE.DANCING) {
            if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
                // DONE stops the scene change from being triggered again.
                mode = MODE.DONE;
                Transitions.GotoLevel("TitleScreen");
            }
        }

    }
}
