/*
 * Runs the title menu. On start it checks Steam, loads and re-saves the lifetime totals in
 * PlayerPrefs, clears the car and player-animal choices, localizes the labels, and on the first
 * entry in a process it handles a +connect_lobby command-line argument. Each frame Update aligns
 * the GUI, tries to fetch the Steam avatar, advances any fade, then turns stick, mouse and button
 * input into highlight moves and scene changes. The highlight lives in the static selectedButton
 * and lastSelected, which SelectButton, Up and Down share, while Selected turns a button name into
 * player counts and a split-screen mode and reports whether to go on to character choice. Input is
 * ignored while Globals.screenEnabled is false, which the help, settings and language actions set
 * before they open their scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using UnityEngine.SceneManagement;
using Steamworks;
using System.Text;


public class TitleScreen : MonoBehaviour {
    public enum FADE { UP, NONE, DOWN };
    public GameObject fade;
    /// <summary>
    /// Time the current fade began; FadeDownTo and FadeUp overwrite it with Time.time before
    /// isFading reads it.
    /// </summary>
    float fadeStart = 0.123f;
    /// <summary>
    /// Fade durations in seconds, read by isFading to turn elapsed time into alpha.
    /// </summary>
    float fadeDownTime = 0.5f;
    float fadeUpTime = 1f;
    public Color fadeColor = Color.black;

    /// <summary>
    /// Static, so the values outlive a scene load, but Start sets both back to 1 each time the menu
    /// opens.
    /// </summary>
    static int selectedButton = 0;
    static int lastSelected = 0;
    public GameObject[] buttons;
    public TextMesh[] localText;

    public GameObject titleText, startText, authorText;
    public GameObject LeftGUI;
	public GameObject RightGUI;
    
    public static TitleScreen instance;
    /// <summary>
    /// Unhighlighted colour of each button, captured in Start so SelectButton can restore it; with
    /// five slots, buttons may have at most five entries.
    /// </summary>
    Color[] originalColor = new Color[5];
    Color highlightColor = Color.yellow;

    public Material avatarMaterial;
    /// <summary>
    /// Static and cleared on the first Start, so command-line arguments are read once per process.
    /// </summary>
    public static bool firstEnter = true;
    
    public GameObject japanese_title, chinese_title, korean_title;
    public FADE fademode;
    /// <summary>
    /// Axis values from the previous frame and the time of the last highlight move, used by Update
    /// to decide when a held or pushed stick moves the highlight again.
    /// </summary>
    float lastVertical, lastHorizontal, lastChangeTime;

    string fadeToLevel = string.Empty;
    /// <summary>
    /// Up and Down wrap the highlight within 0 to 3 whatever the length of buttons.
    /// </summary>
    int NumberOfButtons = 4;

    /// <summary>
    /// Static, so the stored totals are read into Globals only once per process.
    /// </summary>
    static bool loadedPlayerPrefs = false;


    bool resetAcheivements = false;

    /// <summary>
    /// Each total is written as the stored value from the last session plus this session's amount,
    /// e.g. 100 s stored earlier and 30 s since start gives 130. The base is read only once, so
    /// saving again does not count time twice.
    /// </summary>
    public static void SavePlayerPrefs() {
        PlayerPrefs.SetFloat("TotalPlayingTime", Globals.playingTimeLastSession + Time.realtimeSinceStartup);
        PlayerPrefs.SetFloat("TotalDistanceTravelled", Globals.distanceLastSession + Globals.totalDistanceTravelled);
        PlayerPrefs.SetFloat("TotalPoints", Globals.pointsLastSession + Globals.totalPoints);

    }

    public static void ResetPlayerPrefs() {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Sets up the menu state and then either stays on the title or jumps to another scene. The
    /// Steam checks come before anything else so an early return leaves the rest unset.
    /// </summary>
    void Start () {
        selectedButton = 1;
        lastSelected = 1;

        MainGame.ResetAll();

        // Outside debug mode the game quits if a file of that name exists or Steam asks for a
        // restart, and goes to the SteamDownload scene if the app is not owned or any Steam call
        // throws.
        if (!Globals.debugMode) {
            if (File.Exists("steam_appid.txt")) {
                Application.Quit();
                return;
            }
            try {
                if (SteamAPI.RestartAppIfNecessary((AppId_t)0u)) {
                    Application.Quit();
                    return;
                }
                if (SteamApps.BIsSubscribed() == false) {
                    Application.LoadLevel("SteamDownload");
                    return;
                }
                SteamUser.GetSteamID();
            }
            catch (Exception e) {
                Application.LoadLevel("SteamDownload");
                return;
            }
        }


        // Reads the totals once, then saves at once so the stored values match Globals before play
        // starts.
        if (!loadedPlayerPrefs) {
            loadedPlayerPrefs = true;
            Globals.playingTimeLastSession = PlayerPrefs.GetFloat("TotalPlayingTime");
            Globals.distanceLastSession = PlayerPrefs.GetFloat("TotalDistanceTravelled");
            Globals.pointsLastSession = PlayerPrefs.GetFloat("TotalPoints");
        }
        SavePlayerPrefs();

        instance = this;

        Globals.screenEnabled = true;
        Globals.ResetOrientation();
        

        // Records the colours before the first SelectButton call paints one button yellow.
        for (int i = 0; i < buttons.Length; i++) {
            originalColor[i] = buttons[i].GetComponent<Renderer>().material.color;
        }
        
        // Clears both car choices and all six player-to-animal and animal-to-player mappings so
        // character choice starts fresh.
        MainGame.YOUR_CAR = -1;
        MainGame.YOUR_CAR2 = -1;
        for (int i = 0; i < 6; i++) {
            Globals.playerToAnimal[i] = -1;
            Globals.animalToPlayer[i] = -1;
        }

        // Highlights index 1, the second button, without a click sound.
        SelectButton(selectedButton, false);

        Globals.LoadLanguage();

        // Other languages get a translated title wrapped at 15 characters; a result of four or
        // more lines shrinks the title's parent to three quarters size.
        if (Globals.language != SystemLanguage.English.ToString()) {
            string title = Globals.T("wild animal sports day");
            Debug.Log(title);
            title = Globals.WordWrap(title, 15);
            titleText.GetComponent<MakeText>().CreateText(title);
            
            Debug.Log("Number of lines = " + title.Split('\n').Length);
            if (title.Split('\n').Length >= 4) {
                titleText.transform.parent.localScale *= 0.75f;
            }
        }
        else {
            titleText.GetComponent<MakeText>().CreateText(titleText.GetComponent<MakeText>().theText);
        }

        authorText.GetComponent<TextMesh>().text = Globals.T("by") + "\nSam Carter";

        Debug.Log(Globals.language);
        
        if ( Globals.language == SystemLanguage.Japanese.ToString()) {
            japanese_title.SetActive(true);
        }

        if (Globals.language == SystemLanguage.Chinese.ToString()) {
            chinese_title.SetActive(true);
        }

        if (Globals.language == SystemLanguage.Korean.ToString()) {
            korean_title.SetActive(true);
        }
        
        // Each label's text is used as the lookup key and replaced by its translation.
        for (int i = 0; i < localText.Length; i++) {
            localText[i].text = Globals.T(localText[i].text);
        }
        
        startText.GetComponent<TextMesh>().text = Globals.T("Start");

        // The value after +connect_lobby becomes the lobby to join and the menu goes straight to
        // ConnectLAN; an argument with nothing after it is ignored. Every later entry clears the
        // lobby so returning to the title does not rejoin.
        if (firstEnter) {
            firstEnter = false;
            string[] args = System.Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++) {
                Debug.Log("arg "+i+" = "+args[i]);
                if (args[i] == "+connect_lobby" && i < args.Length-1) {
                    Globals.connect_lobby = args[i + 1];
                }
            }
            if (Globals.connect_lobby != string.Empty) {
                Transitions.GotoLevel("ConnectLAN");
				return;
			}
        }
        else {
            Globals.connect_lobby = string.Empty;
        }
  	
	}

    /// <summary>
    /// Capitalizes the first letter of each space-separated word when it is an ASCII lowercase
    /// letter, e.g. "wild animal" becomes "Wild Animal"; empty words from doubled spaces are kept,
    /// so spacing survives.
    /// </summary>
    string TitleCase(string s) {
        string[] words = s.Split(' ');
        for (int i = 0; i < words.Length; i++) {
            string tmp = words[i];
            if (tmp.Length > 0 && tmp[0] >= 'a' && tmp[0] <= 'z') {
                StringBuilder sb = new StringBuilder(tmp);
                sb[0] = (char)(tmp[0] + 'A' - 'a');
                tmp = sb.ToString();
            }
            words[i] = tmp;
        }
        return string.Join(" ", words);
    }

    public void PlayClick() {
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// In debug mode only, an on-screen button deletes all saved prefs.
    /// </summary>
    void OnGUI() {
        if (Globals.debugMode && GUILayout.Button("Reset Prefs")) {
            TitleScreen.ResetPlayerPrefs();
        }
    }
    public void PlaySound(AudioClip a) {
        GetComponent<AudioSource>().PlayOneShot(a);
    }


    /// <summary>
    /// Starts a fade to scene s: the overlay begins fully transparent and isFading raises its
    /// alpha, then loads the scene once fadeDownTime has passed.
    /// </summary>
    void FadeDownTo(string s) {
        fademode = FADE.DOWN;
        fade.SetActive(true);
        fadeColor.a = 0;
        fade.GetComponent<Renderer>().material.color = fadeColor;

        fadeStart = Time.time;
        fadeToLevel = s;
    }

    /// <summary>
    /// Starts a fade in from a fully opaque overlay; isFading lowers the alpha and hides the
    /// overlay after fadeUpTime.
    /// </summary>
    void FadeUp() {
        fademode = FADE.UP;
        fade.SetActive(true);
        fadeColor.a = 1;
        fade.GetComponent<Renderer>().material.color = fadeColor;

        fadeStart = Time.time;
        Debug.Log("fadeStart=" + Time.time);
    }

    /// <summary>
    /// Advances any fade by elapsed time and returns true while one is running, so Update skips
    /// menu input. For a fade down, 0.25 s into 0.5 s gives alpha 0.5; for a fade up, 0.25 s into 1
    /// s gives alpha 0.75.
    /// </summary>
    bool isFading() {
        if (fademode == FADE.NONE)
            return false;
        if (fademode == FADE.DOWN) {
            if (Time.time - fadeStart < fadeDownTime) {
                Color c = fade.GetComponent<Renderer>().material.color;
                c.a = (Time.time - fadeStart) / fadeDownTime;
                fade.GetComponent<Renderer>().material.color = c;
            }
            else {
                SceneManager.LoadScene(fadeToLevel);
            }
        }
        if (fademode == FADE.UP) {
            if (Time.time - fadeStart < fadeUpTime) {
                Color c = fade.GetComponent<Renderer>().material.color;
                c.a = 1 - (Time.time - fadeStart) / fadeUpTime;
                fade.GetComponent<Renderer>().material.color = c;
            }
            else {
                fade.SetActive(false);
                fademode = FADE.NONE;
            }
        }
        return true;
    }

    /// <summary>
    /// Restores the old button first and then highlights the new one, so when i equals lastSelected
    /// the highlight wins.
    /// </summary>
    void SelectButton(int i, bool playAudio) {
        selectedButton = i;

        buttons[lastSelected].GetComponent<Renderer>().material.color = originalColor[lastSelected];
        buttons[selectedButton].GetComponent<Renderer>().material.color = highlightColor;
        lastSelected = selectedButton;
        if (playAudio)
            GetComponent<AudioSource>().Play();
    }
	
    /// <summary>
    /// Adding NumberOfButtons - 1 instead of subtracting 1 keeps the modulo from going negative:
    /// index 0 gives (0 + 3) % 4 = 3.
    /// </summary>
    void Up() {
        selectedButton = (selectedButton + NumberOfButtons - 1) % NumberOfButtons;

        SelectButton(selectedButton, true);
        lastChangeTime = Time.time;
    }


    /// <summary>
    /// Wraps forward, so index 3 gives (3 + 1) % 4 = 0.
    /// </summary>
    void Down() {
        selectedButton = (selectedButton + 1) % NumberOfButtons;
        SelectButton(selectedButton, true);
        lastChangeTime = Time.time;
    }

    /// <summary>
    /// Static, so the avatar is built once per process; while it is still null Update retries every
    /// frame.
    /// </summary>
    public static Texture2D steamAvatar = null;
    public static byte[] imagebytes = new byte[1];

    void getSteamAvatar() {
        
        if (steamAvatar == null) {
            CSteamID steamIDUser = SteamUser.GetSteamID();
            int hImage = SteamFriends.GetMediumFriendAvatar(steamIDUser);
            
            // Only a positive image handle and non-zero size are used.
            if (hImage > 0) {
                uint width, height;
                SteamUtils.GetImageSize(hImage, out width, out height);
                if (width > 0 && height > 0) {
                    // RGBA takes four bytes per pixel, so a 64 by 64 avatar needs 16384 bytes.
                    imagebytes = new byte[width * height * 4];
                    bool success = SteamUtils.GetImageRGBA(hImage, imagebytes, (int)(4 * width * height));
                    steamAvatar = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false);
                    steamAvatar.LoadRawTextureData(imagebytes);
                    steamAvatar.filterMode = FilterMode.Point;
                    steamAvatar.Apply();
                    avatarMaterial.mainTexture = steamAvatar;
                }
            }
        }
    }

    // Update is called once per frame
    void Update() {

        // Runs before the fade and screenEnabled checks, so the side panels stay aligned during
        // fades and overlays.
        MainGame.AlignGUI(Camera.main, LeftGUI, RightGUI, 10);
        
        // Shift+R resets Steam achievements when Steam is initialized; the "(Reset)" note is added
        // to the author text only the first time.
        if (Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.LeftShift) && SteamManager.Initialized) {
            SteamStatsAndAchievements.ResetAchievements();

            if (!resetAcheivements) {
                authorText.GetComponent<TextMesh>().text += "\n(Reset)";
            }
            
            resetAcheivements = true;
        }

        // Any error while fetching the avatar is dropped so the menu keeps running.
        try {
            getSteamAvatar();
        }
        catch (Exception e) {
        }

        if (isFading())
            return;

        if (!Globals.screenEnabled)
            return;

        // A stick move fires only while the axis is still rising past 0.1 beyond last frame's
        // value and at least 0.3 s after the last move. Easing back toward centre sets
        // lastChangeTime to 0, so the next push moves at once.
        float Vertical = Input.GetAxis("Vertical");
        float Horizontal = Input.GetAxis("Horizontal");
        if (Vertical > 0 && Vertical < lastVertical) {
            lastChangeTime = 0;
        }
        if (Vertical < 0 && Vertical > lastVertical) {
            lastChangeTime = 0;
        }
        if (Time.time - lastChangeTime > 0.3f) {
            float threshold = 0.1f;
            if (Vertical > threshold && Vertical > lastVertical) {
                Up();
            }
            else if (Vertical < -threshold && Vertical < lastVertical) {
                Down();
            }
        }
        
        // Horizontal input follows the same rule, with right moving the highlight up and left
        // moving it down.
        if (Horizontal > 0 && Horizontal < lastHorizontal) {
            lastChangeTime = 0;
        }
        if (Horizontal < 0 && Horizontal > lastHorizontal) {
            lastChangeTime = 0;
        }
        if (Time.time - lastChangeTime > 0.3f) {
            float threshold = 0.1f;
            if (Horizontal > threshold && Horizontal > lastHorizontal) {
                Up();
            }
            else if (Horizontal < -threshold && Horizontal < lastHorizontal) {
                Down();
            }
        }

        // A click press highlights any button whose name matches the object hit, and a hit named
        // "Secret 1" loads EasterEgg1.
        if (Input.GetButtonDown("Click")) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit)) {
                GameObject go = hit.collider.gameObject;
                for (int i = 0; i < buttons.Length; i++) {
                    if ((buttons[i]).name == go.name) {
                        SelectButton(i, true);
                    }
                }
                if (go.name == "Secret 1") {
                    Application.LoadLevel("EasterEgg1");
                }
                GetComponent<AudioSource>().Play();
            }
        }

        // Fire2 or Jump presses the highlighted button down; releasing it confirms the choice.
        if (Input.GetButtonDown("Fire2") || Input.GetButtonDown("Jump")) {
            PlayClick();
            buttons[selectedButton].GetComponent<CustomButton1>().ClickDown();
        }
        if (Input.GetButtonUp("Fire2") || Input.GetButtonUp("Jump")) {
            buttons[selectedButton].GetComponent<CustomButton1>().ClickUp();
            // Selected both sets the player counts and reports whether to go to character choice.
            if (Selected((buttons[selectedButton]).name)) {
                Transitions.GotoLevel("ChooseCharacter");
            }
        }
        // On release the ray is cast again, and hitting a special button opens its scene and sets
        // transition so the highlighted mode is not also started.
        if (Input.GetButtonUp("Click")) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            bool transition = false;
            if (Physics.Raycast(ray, out hit)) {
                GameObject go = hit.collider.gameObject;                
                if (go.name == "Help Button") {
                    transition = true;
                    HelpButtonPressed();
                }                
                if (go.name == "Language Button") {
                    transition = true;
                    LanguageButtonPressed();
                }
                if (go.name == "Settings Button") {
                    transition = true;
                    Globals.screenEnabled = false;
                    // Settings opens on top of the menu, with input turned off until that scene
                    // turns it back on.
                    SceneManager.LoadScene("Settings", LoadSceneMode.Additive);
                }
                // Selected returns false for these names and changes nothing else.
                if (go.name == "MultiPlayer" || go.name == "SteamIcon") {
                    transition = true;
                    Selected(go.name);
                }
                if (go.name == "Movie Button") {
                    transition = true;
                    Transitions.GotoLevel("Movies");
                }
            }
            // A release that hits no special button starts the highlighted mode when it is a play
            // mode. That includes a release on empty space.
            if (!Globals.debugMode &&  !transition) {
                if (Selected((buttons[selectedButton]).name)) {
                    Transitions.GotoLevel("ChooseCharacter");
                }
            }
        }

        // Escape or Back quits from the title.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) {
            Application.Quit();
        }


        // Saved last so the next frame's rising and easing checks compare against this frame.
        lastVertical = Vertical;
        lastHorizontal = Horizontal;
    }

    /// <summary>
    /// Play-mode buttons set the player count and split-screen mode and return true. The other
    /// named buttons run their own action and return false, and any unlisted name also returns
    /// true.
    /// </summary>
    bool Selected(string goName) {
        if (goName == "TwoPlayerButton") {
            Globals.playersOnDevice = 2;
            Globals.numberOfPlayers = 2;
            MainGame.splitScreen = MainGame.SPLITSCREEN.ABOVE_BELOW;
            return true;
        }
        if (goName == "SinglePlayerButton") {
            Globals.playersOnDevice = 1;
            Globals.numberOfPlayers = 1;
            MainGame.splitScreen = MainGame.SPLITSCREEN.NONE;
            return true;
        }
        if (goName == "OppositeButton") {
            Globals.playersOnDevice = 2;
            Globals.numberOfPlayers = 2;
            MainGame.splitScreen = MainGame.SPLITSCREEN.OPPOSITE;
            return true;
        }
        if (goName == "MultiPlayer" || goName == "SteamIcon") {
            return false;
        }
        if (goName == "Movie Button") {
            Debug.Log("**To Movie Level");
            Transitions.GotoLevel("Movies");
            return false;
        }
        if (goName == "Help Button") {
            HelpButtonPressed();
            return false;
        }        
        if (goName == "Language Button") {
            LanguageButtonPressed();
            return false;
        }
        return true;
    }

    /// <summary>
    /// The help scene opens on top of the menu, with menu input turned off first.
    /// </summary>
    void HelpButtonPressed() {
        Globals.screenEnabled = false;
        SceneManager.LoadScene("Instructions", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Input is turned off before leaving so a click cannot act on the menu during the transition.
    /// </summary>
    void LanguageButtonPressed() {
        Globals.screenEnabled = false;
        Transitions.GotoLevel("Language");
    }

}
