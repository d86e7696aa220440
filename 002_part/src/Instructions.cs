/*
 * Shows an instructions panel with localized player labels. It closes when Escape, Fire2 or Jump
 * is released, or on a click that raycasts through guiCamera onto an object named OK. Closing
 * plays a ping through the title screen, sets Globals.screenEnabled and destroys the panel.
 */
using UnityEngine;

public class Instructions : MonoBehaviour {
    public GameObject InstructionLevel;
    public Camera guiCamera;
    public AudioClip ping;
    public TextMesh player1;
    public TextMesh player2;

    // Use this for initialization
    void Start () {
        Globals.LoadLanguage();
        player1.text=Globals.T("Player")+" 1";
        player2.text=Globals.T("Player")+" 2";
    }

    void CloseMe() {
        TitleScreen.instance.PlaySound(ping);
        Globals.screenEnabled=true;
        Destroy(InstructionLevel);
    }
    void Update () {
        if(Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {

            CloseMe();
        }
        if(Input.GetButtonUp("Click")) {
            Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit)) {
                GameObject hitObject = hit.collider.gameObject;
                if(hitObject.name=="OK") {
                    CloseMe();
                }
            }
        }
    }
}
