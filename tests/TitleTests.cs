/*
 * Tests the title screen, its help and settings popups and the language menu. They load each scene
 * through Host, which calls the builder registered for that name and so refills this class's
 * fields with the new objects. Each test opens the title, drives keys, axes and clicks one frame
 * at a time through the SceneTest helpers, then checks Host's scene state, Globals, PlayerPrefs
 * and the shown texts. The constructor clears the statics the title keeps between visits. Dispose
 * puts the language back to English and clears PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using SPLIT = MainGame.SPLITSCREEN;

/// <summary>
/// The title (TitleScreen, CustomButton1), its popups (Instructions, Settings with a Checkbox) and the
/// Language menu, built as the host loads them and played through the frame loop.
/// </summary>
public class TitleTests : SceneTest, IDisposable
{
    /// <summary>
    /// The order here is the highlight index that Lit returns, so index 0 is MultiPlayer and index
    /// 2 is TwoPlayerButton.
    /// </summary>
    static readonly string[] Modes = { "MultiPlayer", "SinglePlayerButton", "TwoPlayerButton", "OppositeButton" };
    /// <summary>
    /// cam is set by BuildTitle and gui by BuildPopup or BuildLanguage, so each holds the camera of
    /// the scene loaded most recently.
    /// </summary>
    Camera cam, gui;
    GameObject[] buttons;
    GameObject titleText, japanese, popup, ok, checkbox, panel, back;
    TextMesh author, start, label, player1, player2;
    AudioSource sound;
    /// <summary>
    /// These two are compared by reference with Assert.Same, so the checkbox must be handed these
    /// exact instances.
    /// </summary>
    Material yes = new Material(), no = new Material();

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets fresh fields and fresh
    /// registrations.
    /// </summary>
    public TitleTests()
    {
        // A fresh run of the program: the statics the title keeps between visits start over.
        typeof(TitleScreen).GetField("loadedPlayerPrefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Clearing this flag makes the language be read again on the next title entry rather than
        // kept from an earlier test.
        typeof(Globals).GetField("languageLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        TitleScreen.firstEnter = true;
        Globals.connect_lobby = string.Empty;
        Globals.totalPoints = 0;
        // With this set the title treats the game as paid; the licence test turns it off.
        SteamApps.subscribedForTests = true;
        // Instructions and Settings share one builder, and the flag picks which popup it makes.
        Host.Register("TitleScreen", BuildTitle);
        Host.Register("Instructions", () => BuildPopup(true));
        Host.Register("Settings", () => BuildPopup(false));
        Host.Register("Language", BuildLanguage);
    }

    /// <summary>
    /// Restores the English dictionary so a test that switched language doesn't leave its strings
    /// behind.
    /// </summary>
    public void Dispose() { Globals.language = "English"; Globals.SetupDictionary(); PlayerPrefs.DeleteAll(); }

    static GameObject Box(string name, float x, float y, GameObject parent = null)
    {
        // The MeshRenderer gives the material whose colour Lit reads, and the collider gives a
        // click something to land on.
        var go = Make(name, parent, typeof(MeshRenderer), typeof(BoxCollider));
        // The position is local, so a box under a parent sits relative to that parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    void BuildTitle()
    {
        cam = MakeCamera("Main Camera");
        var fader = Make("Transition Camera", null, typeof(Camera), typeof(Transitions));
        fader.GetComponent<Transitions>().quad = Make("quad", fader, typeof(MeshRenderer));
        Make("Steam", null, typeof(SteamManager), typeof(SteamStatsAndAchievements));
        var go = Make("Title", null, typeof(TitleScreen), typeof(AudioSource));
        var ts = go.GetComponent<TitleScreen>();
        sound = go.GetComponent<AudioSource>();
        sound.clip = new AudioClip("click", 0.1f);
        ts.fade = Make("fade", null, typeof(MeshRenderer));
        // The mode buttons form a column at x = 0, spaced 1.5 apart; for example, i = 2 gives y =
        // 3 - 3 = 0.
        ts.buttons = buttons = Modes.Select((n, i) => Box(n, 0, 3 - 1.5f * i)).ToArray();
        foreach (var b in buttons) b.AddComponent<CustomButton1>().guiCamera = cam;
        string[] others = { "Help Button", "Settings Button", "Language Button", "Movie Button" };
        // A second column at x = 5; the tests reach these buttons by name through Find.
        for (int i = 0; i < others.Length; i++) Box(others[i], 5, 3 - 1.5f * i);
        // The text sits under a "title" parent, whose localScale the French test reads.
        ts.titleText = titleText = Make("title text", Make("title"), typeof(MakeText));
        titleText.GetComponent<MakeText>().theText = "Sports Day";
        titleText.GetComponent<MakeText>().createOnPlay = false;
        start = (ts.startText = Make("start", null, typeof(TextMesh))).GetComponent<TextMesh>();
        author = (ts.authorText = Make("author", null, typeof(TextMesh))).GetComponent<TextMesh>();
        label = Make("label", null, typeof(TextMesh)).GetComponent<TextMesh>();
        label.text = "Player";
        // Only this label, which starts as "Player", is in the title's list of texts to translate.
        ts.localText = new[] { label };
        ts.LeftGUI = Make("LeftGUI");
        ts.RightGUI = Make("RightGUI");
        ts.japanese_title = japanese = Make("japanese");
        ts.chinese_title = Make("chinese");
        ts.korean_title = Make("korean");
        // All three start hidden; the language test expects the Japanese one to be shown after
        // Japanese is chosen.
        foreach (var t in new[] { ts.japanese_title, ts.chinese_title, ts.korean_title }) t.SetActive(false);
        ts.avatarMaterial = new Material();
    }

    /// <summary>The help (Instructions) or Settings popup, seen by its own camera beside the title.</summary>
    void BuildPopup(bool help)
    {
        gui = MakeCamera("GUI Camera", false);
        // The popup objects sit near x = 100, so only this camera sees them and not the title's
        // camera at x = 0.
        gui.transform.position = new Vector3(100, 0, -10);
        popup = Make(help ? "Instructions" : "Settings");
        ok = Box("OK", 100, -3, popup);
        if (help)
        {
            var ins = popup.AddComponent<Instructions>();
            ins.InstructionLevel = popup; ins.guiCamera = gui; ins.ping = new AudioClip("ping", 0.2f);
            ins.player1 = player1 = Make("p1", popup, typeof(TextMesh)).GetComponent<TextMesh>();
            ins.player2 = player2 = Make("p2", popup, typeof(TextMesh)).GetComponent<TextMesh>();
            // The help popup stops here, so only Settings gets a checkbox.
            return;
        }
        var s = popup.AddComponent<Settings>();
        s.SettingsLevel = popup; s.guiCamera = gui; s.ping = new AudioClip("ping", 0.2f);
        s.checkbox = checkbox = Box("Fullscreen", 100, 1, popup);
        var box = checkbox.AddComponent<Checkbox>();
        box.guiCamera = gui; box.matYes = yes; box.matNo = no;
    }

    void BuildLanguage()
    {
        // Unlike the popup camera, this one is tagged main, and Language replaces the title as the
        // current scene rather than loading on top of it.
        gui = MakeCamera("GUI Camera");
        var go = Make("Language", null, typeof(Language), typeof(AudioSource));
        var lang = go.GetComponent<Language>();
        lang.GUICamera = gui; lang.leftGUI = Make("left"); lang.click = new AudioClip("click", 0.1f);
        lang.canvas = Make("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
        lang.panel = panel = Make("Panel", lang.canvas.gameObject);
        var prefab = Make("Button", null, typeof(Button));
        Make("Text", prefab, typeof(Text));
        // The language menu makes its choices from this prefab, and the test reads each choice's
        // label from its Text child.
        lang.buttonPrefab = Host.Prefab(prefab).GetComponent<Button>();
        lang.eventSystem = Make("EventSystem", null, typeof(EventSystem)).GetComponent<EventSystem>();
        back = Box("backButton", -6, 4);
        back.AddComponent<CustomButton1>().guiCamera = gui;
    }

    /// <summary>Loads the title as the player first sees it and waits out its opening fade.</summary>
    void Open(string language = null)
    {
        // The key is written before loading, so the title's first entry reads it.
        if (language != null) PlayerPrefs.SetString("Language", language);
        Host.LoadScene("TitleScreen");
        // 1.2 s outlasts the opening fade; the stick test shows that input is ignored while the
        // fade runs.
        Host.Run(1.2f);
    }

    /// <summary>The one button lit in the highlight colour.</summary>
    int Lit()
    {
        // A button counts as highlighted when its material is yellow, and Assert.Single fails the
        // test if none or several are yellow.
        var lit = buttons.Where(b => b.GetComponent<Renderer>().material.color.Equals(Color.yellow)).ToArray();
        Assert.Single(lit);
        return Array.IndexOf(buttons, lit[0]);
    }

    static GameObject Find(string name) { return GameObject.Find(name); }

    [Fact]
    public void PaidTitleKeepsTheTotalsSpeaksTheSavedLanguageAndJumpPicksTwoPlayers()
    {
        // The saved 7 and the in-memory 3 should be added on the first entry, giving the 10
        // checked below.
        PlayerPrefs.SetFloat("TotalPoints", 7);
        Globals.totalPoints = 3;
        Open("French");
        Assert.Equal(10f, PlayerPrefs.GetFloat("TotalPoints"));
        Assert.Equal(new[] { "Joueur", "Commencer", "par\nSam Carter" }, new[] { label.text, start.text, author.text });
        Assert.Equal("la journée\nsportive des\nanimaux\nsauvages", titleText.GetComponentInChildren<TextMesh>().text);
        // The title's parent is scaled to 0.75 when the text is French.
        Assert.Equal(0.75f, titleText.transform.parent.localScale.x, 4);
        // The highlight starts on index 1, SinglePlayerButton.
        Assert.Equal(1, Lit());
        // A negative Vertical value moves the highlight down one place: 1 becomes 2,
        // TwoPlayerButton.
        Push("Vertical", -1);
        Assert.Equal(2, Lit());
        Input.SetButton("Jump", true); Frames(1);
        // While Jump is held, the highlighted button shrinks to 0.93; the choice takes effect only
        // on release.
        Assert.Equal(0.93f, buttons[2].transform.localScale.x, 4);
        Input.SetButton("Jump", false); Frames(1);
        Assert.Equal("ChooseCharacter", Host.sceneName);
        // Two players share the device, and the screen is split above and below.
        Assert.Equal((2, 2, SPLIT.ABOVE_BELOW), (Globals.playersOnDevice, Globals.numberOfPlayers, MainGame.splitScreen));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutALicenceTheTitleLeavesBeforeAnythingElse(bool appIdFile)
    {
        // Unpaid goes to the download page; a steam_appid.txt beside the game quits even when paid.
        SteamApps.subscribedForTests = appIdFile;
        // The finally block deletes the file even if loading throws, so no later test finds it.
        if (appIdFile) File.WriteAllText("steam_appid.txt", "0");
        try { Host.LoadScene("TitleScreen"); Frames(1); }
        finally { if (appIdFile) File.Delete("steam_appid.txt"); }
        Assert.Equal(appIdFile, Host.quit);
        Assert.Equal(appIdFile ? "TitleScreen" : "SteamDownload", Host.sceneName);
        // Leaving early saves no totals.
        Assert.False(PlayerPrefs.HasKey("TotalPoints"));
    }

    [Fact]
    public void StickMovesTheHighlightOncePerPushWithinTheRepeatTimeAndWraps()
    {
        Host.LoadScene("TitleScreen");
        // The fade is still running, so this push leaves the highlight on 1.
        Push("Vertical", 1);            // the opening fade holds the menu
        Assert.Equal(1, Lit());
        Host.Run(1.2f);
        Push("Vertical", 1);
        Assert.Equal(0, Lit());
        Push("Vertical", 1);            // again within 0.3 s: ignored
        Assert.Equal(0, Lit());
        Host.Run(0.3f);
        // The axis stays at 1 with no release, which shows that a fresh push past the repeat time
        // moves the highlight.
        Input.SetAxis("Vertical", 1); Frames(1);
        Assert.Equal(3, Lit());         // up from the top wraps to the fourth button
        Frames(30);                     // held still: no repeat
        Assert.Equal(3, Lit());
        // Letting the stick ease back to 0.5 re-arms it, so the next full push moves the highlight
        // without waiting.
        Input.SetAxis("Vertical", 0.5f); Frames(1);
        Input.SetAxis("Vertical", 1); Frames(1);
        Assert.Equal(2, Lit());         // easing back lets the next push move at once
        // Horizontal -1 steps down like Vertical -1: first from 2 to 3, then from 3 wrapping to 0.
        Input.SetAxis("Vertical", 0); Host.Run(0.4f);
        Push("Horizontal", -1); Host.Run(0.4f);
        Push("Horizontal", -1);
        Assert.Equal(0, Lit());         // left steps down, and down from the fourth wraps to the top
    }

    /// <summary>
    /// In rows with downs = 1 the highlight moves from 1 to 2, and with downs = -1 it moves up to
    /// 0. A target of "nothing" clicks empty space, so the highlighted button is used.
    /// </summary>
    [Theory]
    [InlineData("OppositeButton", 1, "ChooseCharacter", 2, SPLIT.OPPOSITE)]
    [InlineData("nothing", 1, "ChooseCharacter", 2, SPLIT.ABOVE_BELOW)]
    [InlineData("nothing", -1, "TitleScreen", 1, SPLIT.NONE)]      // the highlighted MultiPlayer starts nothing
    [InlineData("MultiPlayer", 0, "TitleScreen", 1, SPLIT.NONE)]
    [InlineData("Movie Button", 0, "Movies", 1, SPLIT.NONE)]
    public void AClickPicksTheButtonUnderItAndEmptySpaceTheHighlightedOne(string target, int downs, string scene, int players, SPLIT split)
    {
        Open();
        if (downs != 0) Push("Vertical", -downs);
        var go = Find(target);
        // Screen point (10, 10) is taken to lie clear of every button.
        Click(go != null ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(10, 10, 0));
        Assert.Equal(scene, Host.sceneName);
        Assert.Equal((players, players, split), (Globals.playersOnDevice, Globals.numberOfPlayers, MainGame.splitScreen));
    }

    [Fact]
    public void ShiftRResetsTheAchievementsOnceNotedAndEscapeQuits()
    {
        Open();
        // This is the stats object that BuildTitle put on the "Steam" object.
        var stats = Object.FindObjectOfType<SteamStatsAndAchievements>();
        stats.skiingPro = true;
        Frames(1);
        // R without Shift leaves the achievement in place.
        Tap(KeyCode.R);
        Assert.True(SteamUserStats.GetAchievement("skiingPro", out bool got) && got);
        Input.SetKey(KeyCode.LeftShift, true);
        // With Shift held, R is pressed twice before the check that the achievement is cleared.
        Tap(KeyCode.R); Tap(KeyCode.R);
        Input.SetKey(KeyCode.LeftShift, false);
        SteamUserStats.GetAchievement("skiingPro", out got);
        Assert.False(got || stats.skiingPro);
        // The reset shows by "(Reset)" being added to the author line.
        Assert.Equal("by\nSam Carter\n(Reset)", author.text);
        Assert.False(Host.quit);
        Tap(KeyCode.Escape);
        Assert.True(Host.quit);
    }

    [Fact]
    public void TheFirstEntryReadsTheTotalsAndFollowsALobbyALaterOneDoesNeither()
    {
        PlayerPrefs.SetFloat("TotalPoints", 7);
        Globals.totalPoints = 3;
        // A non-empty lobby on the first entry sends the player to ConnectLAN instead of the
        // title.
        Globals.connect_lobby = "109775";   // the lobby id as the launch line's "+connect_lobby" leaves it
        Host.LoadScene("TitleScreen"); Frames(1);
        Assert.Equal("ConnectLAN", Host.sceneName);
        // 7 saved plus 3 in memory.
        Assert.Equal(10f, PlayerPrefs.GetFloat("TotalPoints"));
        Globals.totalPoints = 5;
        Host.LoadScene("TitleScreen"); Frames(1);
        Assert.Equal("TitleScreen", Host.sceneName);
        Assert.Equal(string.Empty, Globals.connect_lobby);
        Assert.Equal(12f, PlayerPrefs.GetFloat("TotalPoints"));
        // The saved playing time is checked to four places against the clock at the start of the
        // current frame.
        Assert.Equal(Time.realtimeSinceStartup - Time.deltaTime, PlayerPrefs.GetFloat("TotalPlayingTime"), 4);
    }

    [Fact]
    public void HelpShowsLocalizedInstructionsAndEscapeHandsTheTitleBack()
    {
        Open("French");
        ClickOn(Find("Help Button"), cam);
        // The popup loads on top of the title, so the current scene stays TitleScreen while
        // Instructions is the last one loaded.
        Assert.Equal(("TitleScreen", "Instructions"), (Host.sceneName, Host.loadedScenes.Last()));
        Frames(1);
        Assert.Equal(("Joueur 1", "Joueur 2"), (player1.text, player2.text));
        Tap(KeyCode.Escape);
        Assert.False(Host.quit);
        // Unity's == reports a destroyed object as null, so this checks that the popup is gone and
        // the screen is enabled again.
        Assert.True(popup == null && Globals.screenEnabled);
        // The last clip played on the title's AudioSource is the popup's closing ping.
        Assert.Equal("ping", sound.played.Last());
        // The title takes input again once the popup is closed.
        TapButton("Jump");
        Assert.Equal("ChooseCharacter", Host.sceneName);
    }

    [Fact]
    public void SettingsCheckboxTogglesOnAClickAndOKCloses()
    {
        Open();
        ClickOn(Find("Settings Button"), cam);
        Assert.Equal(("TitleScreen", "Settings"), (Host.sceneName, Host.loadedScenes.Last()));
        Frames(1);
        // The checkbox starts with the "no" material.
        Assert.Same(no, checkbox.GetComponent<Renderer>().sharedMaterial);
        ClickOn(checkbox, gui);
        Assert.Same(yes, checkbox.GetComponent<Renderer>().sharedMaterial);
        ClickOn(ok, gui);
        // OK destroys the popup and gives control back to the title, which stays the current
        // scene.
        Assert.True(popup == null && Globals.screenEnabled);
        Assert.Equal("TitleScreen", Host.sceneName);
    }

    [Theory]
    [InlineData("Help Button", true)]
    [InlineData("Settings Button", false)]
    public void APopupClosesTheOtherWayWithoutTheTitleActingOnIt(string opener, bool byOK)
    {
        Open();
        ClickOn(Find(opener), cam);
        Frames(1);
        if (byOK) ClickOn(ok, gui); else Tap(KeyCode.Escape);
        Frames(1);
        Assert.True(popup == null && Globals.screenEnabled);
        Assert.Equal(("TitleScreen", false), (Host.sceneName, Host.quit));
    }

    [Fact]
    public void ChoosingALanguageSavesItAndTheTitleShowsIt()
    {
        Open();
        ClickOn(Find("Language Button"), cam);
        Assert.Equal("Language", Host.sceneName);
        Frames(1);
        var choices = panel.GetComponentsInChildren<Button>();
        // The three choices appear in this order, each labelled in its own language.
        Assert.Equal(new[] { "English", "Français", "日本語" }, choices.Select(b => b.GetComponentInChildren<Text>().text));
        // Invoking onClick directly stands in for a click on the UI button.
        choices[2].onClick.Invoke();
        // One frame handles the choice and a second returns to the title.
        Frames(2);
        Assert.Equal(("TitleScreen", "Japanese", "Japanese"), (Host.sceneName, Globals.language, PlayerPrefs.GetString("Language")));
        Assert.Equal(("スタート", "作\nSam Carter"), (start.text, author.text));
        Assert.True(japanese.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BackOrEscapeLeavesTheLanguageAsItWas(bool backButton)
    {
        Open();
        ClickOn(Find("Language Button"), cam);
        Frames(1);
        if (backButton) ClickOn(back, gui); else Tap(KeyCode.Escape);
        Frames(1);
        // Leaving without a choice keeps English and writes no Language key.
        Assert.Equal(("TitleScreen", "English", false), (Host.sceneName, Globals.language, PlayerPrefs.HasKey("Language")));
        Assert.Equal("Sports Day", titleText.GetComponentInChildren<TextMesh>().text);
    }
}
