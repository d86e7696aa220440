/*
 * Tests the game's menu and event flow through a scripted engine host. The constructor resets the
 * static game state and registers a builder for each scene name with Host. When a test loads a
 * scene, that builder creates the scene's objects, wires the component's fields and keeps the
 * component in a field so the test can inspect it. Each test then feeds input or advances game
 * time, and asserts on Host.sceneName and on the shared statics in Globals, MainGame, Transitions
 * and PlayerPrefs. xUnit makes a new instance for every test, so each test starts from the state
 * the constructor sets.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Menus and flow: ChooseCharacter, ChooseType, ChooseRace, Challenge, Intros, the transitions and
/// ShowScore, each scene built as the engine would load it and driven by a player's input.
/// </summary>
public class FlowTests : SceneTest
{
    /// <summary>
    /// Each field is filled by its scene's builder when that scene loads, and stays null in tests
    /// that never open that scene.
    /// </summary>
    ChooseCharacter cc;
    ChooseType ct;
    ChooseRace cr;
    Challenge ch;
    Intros intros;
    ShowTheScore score;
    /// <summary>
    /// When set, the ShowScore builder also builds a Transitions object, so a transition can carry
    /// on into ShowScore.
    /// </summary>
    bool transit;
    /// <summary>
    /// The achievement names, in the order the award check compares them; a test's expected award
    /// must equal one entry exactly.
    /// </summary>
    static readonly string[] Pros = { "skiingPro", "divingPro", "dartsPro", "hurdlesPro", "tennisPro", "polevaultPro", "trampoliningPro", "gymnnasticsPro" };
    // The race chooser's buttons by grid slot; their names pick the event SelectedButton loads.
    static readonly string[] RaceButtons = { "Button6", "Button2", "Button4", "Button5", "Button3", "Button7", "Button8", "Button9" };

    /// <summary>
    /// The 1280x720 screen gives the split-screen clicks their frame: x 640 is the centre, and y
    /// 180 and 540 lie a quarter of the height from either edge.
    /// </summary>
    public FlowTests()
    {
        MainGame.ResetAll(); Screen.width = 1280; Screen.height = 720;
        MainGame.YOUR_CAR = Globals.HIPPO; MainGame.YOUR_CAR2 = -1;
        // -1 in both maps means no animal has an owner and no player has an animal, for all six
        // animals.
        for (int i = 0; i < 6; i++) Globals.playerToAnimal[i] = Globals.animalToPlayer[i] = -1;
        Globals.Setup(); Globals.restartScreen = "ChooseRace"; Globals.customCharacter = true;
        // English is set before SetupDictionary so the dictionary is built for English; a test
        // that switches language must call SetupDictionary again.
        Globals.LoadLanguage(); Globals.language = "English"; Globals.SetupDictionary();
        // Training with an empty trainingRace is the default; the challenge tests set CHALLENGE
        // themselves.
        Transitions.gameType = Transitions.GAMETYPE.TRAINING; Transitions.trainingRace = "";

        Host.Register("ChooseCharacter", () => {
            cc = Make("Chooser", null, typeof(AudioSource)).AddComponent<ChooseCharacter>();
            cc.click = new AudioClip("click", .1f);
            cc.squarks = Enumerable.Range(0, 6).Select(i => new AudioClip("squark" + i, .5f)).ToArray();
            cc.numbers = Enumerable.Range(0, 6).Select(i => new Texture2D(1, 1)).ToArray();
            cc.downArrow = new Texture2D(1, 1);
            cc.titleText = Make("Title", null, typeof(TextMesh));
            // The second player's origin and views start off, so a single-player game shows one
            // view.
            cc.origin = Make("origin"); cc.origin2 = Make("origin2"); cc.origin2.SetActive(false);
            cc.cam1 = Cam("cam1"); cc.cam2 = Cam("cam2"); cc.guiCamera = Cam("gui"); cc.guiCamera2 = Cam("gui2", false);
            cc.fontTextCam1 = Cam("font1"); cc.fontTextCam2 = Cam("font2", false);
            cc.LeftGUI = Make("Left"); cc.RightGUI = Make("Right");
            cc.characters = new GameObject[6]; cc.bubbles = new GameObject[6]; cc.PP = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // Each animal gets the three clips the chooser may play, plus a hidden Bubble
                // child.
                cc.characters[i] = Animal("animal" + i, cc.origin, "driving", "cheering2", "waving");
                Make("Bubble", cc.characters[i]).SetActive(false);
                cc.bubbles[i] = Make("lock" + i);
                cc.PP[i] = Make("P" + i, cc.origin);
                // Two shared materials are needed because the split-screen test reads materials[1]
                // for the player-number texture.
                Make("face", Make("Avatar", cc.PP[i]), typeof(MeshRenderer)).GetComponent<Renderer>().sharedMaterials = new[] { new Material(), new Material() };
            }
        });
        Host.Register("ChooseType", () => {
            ct = Menu<ChooseType>(out Camera cam);
            ct.click = new AudioClip("click", .1f); ct.GUICamera = cam; ct.LeftGUI = Make("Left");
            ct.shadow2 = Make("shadow2"); ct.fader = Make("fader"); ct.cursor = Make("Cursor"); Make("cursor", ct.cursor, typeof(MeshRenderer));
            // Index 0 is Challenge and index 1 is Training, which the label check and the
            // highlight checks rely on.
            ct.buttons = Buttons(cam, "Button1", "Button2");
            ct.characters = Enumerable.Range(0, 6).Select(i => Make("animal" + i)).ToArray();
        });
        Host.Register("ChooseRace", () => {
            cr = Menu<ChooseRace>(out Camera cam);
            cr.click = new AudioClip("click", .1f); cr.GUICamera = cam; cr.LeftGUI = Make("Left");
            cr.shadow2 = Make("shadow2"); cr.fader = Make("fader"); cr.cursor = Make("Cursor"); Make("cursor", cr.cursor, typeof(MeshRenderer));
            // Buttons() lays these out in two columns of four, so index 0 is top-left, 3
            // bottom-left, 4 top-right and 7 bottom-right.
            cr.buttons = Buttons(cam, RaceButtons);
            cr.characters = Enumerable.Range(0, 6).Select(i => Make("animal" + i)).ToArray();
        });
        Host.Register("Challenge", () => {
            ch = Menu<Challenge>(out Camera cam);
            ch.click = new AudioClip("click", .1f); ch.GUICamera = cam;
            ch.beginText = Make("Begin", null, typeof(TextMesh)).GetComponent<TextMesh>();
            ch.mainText = Make("Main").AddComponent<UnityEngine.UI.Text>();
            ch.buttons = Buttons(cam, "BeginButton");
        });
        Host.Register("Intros", () => {
            intros = Make("Intros").AddComponent<Intros>();
            intros.titleText = Title();
            intros.canvas = Make("Canvas"); intros.canvas.SetActive(false);
            intros.alternativeText = Make("Text", intros.canvas).AddComponent<UnityEngine.UI.Text>();
            // Two holders, each with one child per race name; the Intros test expects only the
            // current event's child to be found under each holder.
            intros.itemHolders = Enumerable.Range(0, 2).Select(h => {
                var holder = Make("holder" + h);
                foreach (string r in Globals.races) Make(r, holder);
                return holder;
            }).ToArray();
        });
        Host.Register("ShowScore", () => {
            // Source 0 holds the music and source 1 the laugh, which does not play on awake; the
            // score tests check which of the two is playing.
            var go = Make("Score", null, typeof(AudioSource), typeof(AudioSource));
            go.GetComponents<AudioSource>()[0].clip = new AudioClip("music", 60);
            go.GetComponents<AudioSource>()[1].clip = new AudioClip("laugh", 5);
            go.GetComponents<AudioSource>()[1].playOnAwake = false;
            score = go.AddComponent<ShowTheScore>();
            score.titleText = Title(); score.character = Make("Character");
            score.percentChart = Make("Chart", null, typeof(MeshRenderer));
            // Seven players spaced 2 units apart along x, indexed by the animal constants, so
            // score.players[Globals.RHINO] is that animal's stand.
            score.players = Enumerable.Range(0, 7).Select(i => {
                var p = Make("player" + i); p.transform.position = new Vector3(2 * i, 0, 0);
                Animal("driver", p, "laughing", "cheering2");
                return p;
            }).ToArray();
            if (transit) Transit();
        });
    }

    /// <summary>
    /// The camera's active state follows `on`, which the chooser uses to start the second player's
    /// cameras off.
    /// </summary>
    static Camera Cam(string name, bool on = true) { var c = MakeCamera(name, false); c.gameObject.SetActive(on); return c; }
    static GameObject Animal(string name, GameObject parent, params string[] clips)
    {
        var go = Make(name, parent, typeof(Animation));
        foreach (string c in clips) go.GetComponent<Animation>().AddState(c, 1f);
        return go;
    }
    /// <summary>
    /// Every menu gets its own Main Camera, and that camera is returned for the buttons' clicks.
    /// </summary>
    static T Menu<T>(out Camera cam) where T : MonoBehaviour { cam = MakeCamera("Main Camera"); return Make(typeof(T).Name, null, typeof(AudioSource)).AddComponent<T>(); }
    /// <summary>
    /// createOnPlay is turned off before the scene runs.
    /// </summary>
    static GameObject Title() { var t = Make("Title"); t.AddComponent<MakeText>().createOnPlay = false; return t; }
    /// <summary>Buttons in columns of four, each with its label, its border (the part a click hits) and its press effect.</summary>
    static GameObject[] Buttons(Camera cam, params string[] names)
    {
        return names.Select((n, i) => {
            // Index i goes to column x = -2 for i < 4, else x = 2, and to row y = 3 - 2*(i % 4);
            // for example i = 5 gives (2, 1), the second row of the right column.
            var b = Make(n); b.transform.position = new Vector3(i < 4 ? -2 : 2, 3 - 2 * (i % 4), 0);
            b.AddComponent<CustomButton2>().guiCamera = cam;
            Make("Text", b, typeof(TextMesh));
            // The click test targets this Border's collider, and Border() reads its renderer
            // colour for the highlight.
            Make("Border", b, typeof(MeshRenderer), typeof(BoxCollider));
            return b;
        }).ToArray();
    }
    static Transitions Transit()
    {
        MakeCamera("Main Camera");
        // The transition camera starts disabled, and the dissolve test checks that it turns on and
        // then off again.
        var t = Cam("Transition").gameObject.AddComponent<Transitions>();
        t.GetComponent<Camera>().enabled = false;
        t.quad = Make("quad", t.gameObject, typeof(MeshRenderer));
        return t;
    }
    /// <summary>
    /// Loads the scene and runs 0.4 s of game time so its start-up has happened before any
    /// assertions.
    /// </summary>
    static void Open(string scene) { Host.LoadScene(scene); Host.Run(0.4f); }
    /// <summary>
    /// Each push is followed by 0.35 s of running so the menu can act on it before the next step.
    /// </summary>
    static void Stick(string axis, float v) { Push(axis, v); Host.Run(0.35f); }
    static string Label(GameObject button) { return Globals.GetChild(button, "Text").GetComponent<TextMesh>().text; }
    static Color Border(GameObject button) { return Globals.GetChild(button, "Border").GetComponent<Renderer>().material.color; }
    static string Shown(GameObject title) { return title.GetComponentInChildren<TextMesh>().text; }

    // ---------------------------------------------------------------- the jobs

    [Fact]
    public void ChooseCharacterTurnsToAnAnimalLocksItAndGoesToChooseType()
    {
        // Holding the stick right once moves from slot 1 to slot 2, Rhino.
        Globals.playerToAnimal[0] = Globals.HIPPO;  // the last game's animal: slot 1
        Open("ChooseCharacter");
        Assert.Equal("Choose your champion", cc.titleText.GetComponent<TextMesh>().text);
        Stick("Horizontal", 1);
        // The extra 1.2 s lets the turn finish before its angle is checked to one decimal.
        Host.Run(1.2f);
        Assert.Equal(Globals.RHINO, Globals.playerToAnimal[0]);
        Assert.Equal(240f, cc.origin.transform.eulerAngles.y, 1);  // turned on to slot 2
        // With one player, locking the animal is enough to move on, and the choice is copied into
        // YOUR_CAR.
        TapButton("Jump");
        Assert.Equal("ChooseType", Host.sceneName);
        Assert.Equal(Globals.RHINO, MainGame.YOUR_CAR);
        Assert.Equal(-1, MainGame.YOUR_CAR2);
        Assert.Equal(0, Globals.animalToPlayer[Globals.RHINO]);
    }

    [Fact]
    public void ChooseTypeTrainingGoesToChooseRace()
    {
        Open("ChooseType");
        Assert.Equal(new[] { "Challenge", "Training" }, ct.buttons.Select(Label));
        // One step down from the first button highlights Training.
        Stick("Vertical", -1);
        Assert.Equal(Color.yellow, Border(ct.buttons[1]));
        TapButton("Jump");
        Assert.Equal("ChooseRace", Host.sceneName);
        Assert.Equal(Transitions.GAMETYPE.TRAINING, Transitions.gameType);
        Assert.Equal("ChooseRace", Globals.restartScreen);
        // Training sets cup 2 with map set 7, 9, 13, the same pair the ChooseRace table gives for
        // cup 2.
        Assert.Equal(2, Globals.cup);
        Assert.Equal(new[] { 7, 9, 13 }, Globals.mapSet);
    }

    [Theory]
    [InlineData(0, "Skiing", 5)]
    [InlineData(1, "Hurdles", 2)]
    [InlineData(2, "Darts", 4)]
    [InlineData(3, "Diving", 5)]
    [InlineData(4, "Tennis", 3)]
    [InlineData(5, "Trampolining", 5)]
    [InlineData(6, "Pole Vault", 5)]
    [InlineData(7, "Gymnastics", 5)]
    public void ChooseRaceButtonLoadsItsEvent(int button, string evt, int cup)
    {
        // currentRace is preset to 4 so the check below shows that ChooseRace resets it to 0.
        Globals.currentRace = 4;
        Open("ChooseRace");
        Assert.Equal(0, Globals.currentRace);
        Assert.Equal(evt, Label(cr.buttons[button]));
        ClickOn(Globals.GetChild(cr.buttons[button], "Border"), Camera.main);
        Assert.Equal(evt, Host.sceneName);
        Assert.Equal(evt, Transitions.trainingRace);
        Assert.Equal(cup, Globals.cup);
        // Cup-to-maps table: 2 gives 7,9,13; 3 gives 6,8,10; 4 gives 15,11,17; any other cup (5
        // here) gives 12,14,18. For example Tennis gives cup 3 and maps 6,8,10.
        Assert.Equal(cup == 2 ? new[] { 7, 9, 13 } : cup == 3 ? new[] { 6, 8, 10 } : cup == 4 ? new[] { 15, 11, 17 } : new[] { 12, 14, 18 }, Globals.mapSet);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChallengeBeginStartsTheIntrosFromTheFirstEvent(bool keys)
    {
        // A nonzero race shows that Begin restarts the challenge at the first event, whether it is
        // pressed by key or by click.
        Globals.currentRace = 5;
        Open("Challenge");
        Assert.Equal("Begin...", ch.beginText.text);
        Assert.Contains("Complete all 8 challenges", ch.mainText.text);
        if (keys) TapButton("Jump");
        else ClickOn(Globals.GetChild(ch.buttons[0], "Border"), Camera.main);
        Assert.Equal("Intros", Host.sceneName);
        Assert.Equal(0, Globals.currentRace);
    }

    [Fact]
    public void IntrosShowTheEventThenLoadItAfterThreeSeconds()
    {
        // Race index 2 is shown as event 3 of 8, Darts.
        Globals.currentRace = 2;
        Host.LoadScene("Intros");
        // At 2.9 s the intro is still up; 0.2 s later, past three seconds, the event has loaded.
        Host.Run(2.9f);
        Assert.Equal("3/8\nDarts", Shown(intros.titleText));
        Assert.All(intros.itemHolders, h => Assert.Equal(new[] { "Darts" }, h.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name)));
        Assert.Equal("Intros", Host.sceneName);
        Host.Run(0.2f);
        Assert.Equal("Darts", Host.sceneName);
    }

    [Fact]
    public void NextRaceStoresTheScoreAndDissolvesIntoShowScore()
    {
        transit = true;
        // This Darts builder only exists for this test, giving the event a Transitions object and
        // the Steam components the award goes through.
        Host.Register("Darts", () => { Transit(); Make("Steam", null, typeof(SteamManager), typeof(SteamStatsAndAchievements)); });
        Transitions.gameType = Transitions.GAMETYPE.CHALLENGE;
        Globals.currentRace = 2;
        Host.LoadScene("Darts");
        // Two frames let the Darts scene start before its end is signalled.
        Frames(2);
        // 0.95 is at least 0.9, so Darts also earns dartsPro.
        Transitions.NextRace(0.95f);  // the event's end
        Frames(1);
        Assert.Equal("ShowScore", Host.sceneName);
        Assert.Equal(0.95f, Globals.levelScores[2]);
        Assert.Equal(3, Globals.currentRace);
        Frames(1);
        Assert.True(SteamUserStats.GetAchievement("dartsPro", out bool pro) && pro);
        var tr = Object.FindObjectOfType<Transitions>();
        // The quad shows a capture of the full screen whose alpha values vary widely; the dissolve
        // reveals the new scene through it.
        var shot = (Texture2D)tr.quad.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal((Screen.width, Screen.height), (shot.width, shot.height));
        Assert.True(shot.GetPixels().Select(p => p.a).Distinct().Count() > 100);  // the dissolve pattern
        Assert.True(tr.GetComponent<Camera>().enabled);
        Host.Run(0.5f);
        // Halfway through, the cutoff must lie between 0.45 and 0.55; at 1.1 s it must have
        // reached 1, with the camera off again.
        Assert.InRange(tr.quad.GetComponent<Renderer>().material.GetFloat("_Cutoff"), 0.45f, 0.55f);
        Host.Run(0.6f);
        Assert.Equal(1f, tr.quad.GetComponent<Renderer>().material.GetFloat("_Cutoff"));
        Assert.False(tr.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void ShowScoreCheersAWinAndGoesBackToChooseRace()
    {
        // Starting from 4, a win must raise totalWins to 5.
        PlayerPrefs.SetInt("totalWins", 4);
        MainGame.YOUR_CAR = Globals.RHINO;
        // With currentRace 1, the score shown is levelScores[0]; 0.736 appears as 73% and sets the
        // chart cutoff to 1.001 - 0.73.
        Globals.currentRace = 1; Globals.levelScores[0] = 0.736f;
        Host.LoadScene("ShowScore");
        Host.Run(2.05f);
        Assert.Equal("73%", Shown(score.titleText));
        Assert.Equal(1.001f - 0.73f, score.percentChart.GetComponent<Renderer>().material.GetFloat("_Cutoff"), 3);
        Assert.Equal(5, PlayerPrefs.GetInt("totalWins"));
        Assert.True(Globals.GetChild(score.players[Globals.RHINO], "driver").GetComponent<Animation>().IsPlaying("cheering2"));
        Assert.Equal(new Vector3(0, .66f, 0), score.players[Globals.RHINO].transform.position);  // in the giraffe's place, standing
        // Training returns to ChooseRace after the score.
        Host.Run(1f);
        Assert.Equal("ChooseRace", Host.sceneName);
    }

    // ---------------------------------------------------------------- the rules they rest on

    [Fact]
    public void TurningWrapsRoundAndSkipsTheAnimalsOthersLocked()
    {
        Globals.numberOfPlayers = 3;  // two more players on other devices
        Globals.playerToAnimal[0] = Globals.GIRAFFE;
        Open("ChooseCharacter");
        // Player 1 locks Elephant, so its lock bubble appears and turning skips it.
        cc.RequestCharacter(1, Globals.ELEPHANT);  // slot 5
        Assert.True(cc.bubbles[5].activeSelf);
        Stick("Horizontal", -1);  // from slot 0 round past 5
        Assert.Equal(Globals.LION, Globals.playerToAnimal[0]);
        // Giraffe, slot 0, is the next free animal once Elephant and Lion are both locked.
        cc.RequestCharacter(2, Globals.LION);  // taken from under the player: on past 5 to 0
        Assert.Equal(Globals.GIRAFFE, Globals.playerToAnimal[0]);
        Assert.Equal("ChooseCharacter", Host.sceneName);
    }

    [Fact]
    public void FirstClaimWinsASecondIsRefusedAndAllLockedGoOn()
    {
        Globals.numberOfPlayers = 2;
        Globals.playerToAnimal[0] = Globals.ZEBRA;
        Open("ChooseCharacter");
        // Zebra is locked for player 0 first, so turning no longer changes it.
        TapButton("Jump");
        Stick("Horizontal", 1);  // locked in: no more turning
        Assert.Equal(Globals.ZEBRA, Globals.playerToAnimal[0]);
        cc.RequestCharacter(1, Globals.ZEBRA);  // the other player's claim comes second
        Frames(1);
        // Zebra still belongs to player 0, so player 1's claim was refused and the scene stays.
        Assert.Equal(0, Globals.animalToPlayer[Globals.ZEBRA]);
        Assert.Equal("ChooseCharacter", Host.sceneName);
        // Once every player has a locked animal, the chooser moves on to ChooseType.
        cc.RequestCharacter(1, Globals.HIPPO);
        Frames(1);
        Assert.Equal("ChooseType", Host.sceneName);
        Assert.Equal(Globals.ZEBRA, MainGame.YOUR_CAR);
        Assert.Equal(0, Globals.animalToPlayer[Globals.ZEBRA]);
    }

    [Theory]
    [InlineData(MainGame.SPLITSCREEN.ABOVE_BELOW, 100, 180, 0, Globals.GIRAFFE, false)]
    [InlineData(MainGame.SPLITSCREEN.ABOVE_BELOW, 640, 180, 0, Globals.HIPPO, true)]
    [InlineData(MainGame.SPLITSCREEN.ABOVE_BELOW, 1200, 540, 1, Globals.LION, false)]
    [InlineData(MainGame.SPLITSCREEN.OPPOSITE, 100, 540, 1, Globals.LION, false)]  // the upside-down view is mirrored
    [InlineData(MainGame.SPLITSCREEN.OPPOSITE, 640, 540, 1, Globals.ZEBRA, true)]
    public void TwoPlayersOnOneDeviceClickInTheirOwnHalf(MainGame.SPLITSCREEN split, float x, float y, int player, int animal, bool locked)
    {
        MainGame.splitScreen = split;
        Globals.playersOnDevice = Globals.numberOfPlayers = 2;
        Globals.playerToAnimal[0] = Globals.HIPPO; Globals.playerToAnimal[1] = Globals.ZEBRA;  // slots 1 and 3
        Open("ChooseCharacter");
        // Player 1's avatar shows number texture 1 on its second material.
        Assert.Same(cc.numbers[1], cc.PP[1].transform.Find("Avatar").Find("face").GetComponent<Renderer>().materials[1].mainTexture);
        Click(new Vector3(x, y));
        Assert.Equal(animal, Globals.playerToAnimal[player]);
        Assert.Equal(locked ? player : -1, Globals.animalToPlayer[animal]);
        Assert.Equal(player == 0 ? Globals.ZEBRA : Globals.HIPPO, Globals.playerToAnimal[1 - player]);  // the other player stays
        // Each player presses their own Jump, locking any animal not yet locked; both animals are
        // then copied into YOUR_CAR and YOUR_CAR2.
        TapButton("Jump"); TapButton("Jump_2");
        Assert.Equal(("ChooseType", Globals.playerToAnimal[0], Globals.playerToAnimal[1]), (Host.sceneName, MainGame.YOUR_CAR, MainGame.YOUR_CAR2));
    }

    [Theory]
    [InlineData(false, "Challenge", Transitions.GAMETYPE.CHALLENGE, "ChooseType", 1)]  // Up wraps to the last, Down back to the first
    [InlineData(true, "ChooseRace", Transitions.GAMETYPE.TRAINING, "ChooseRace", 2)]
    public void ChooseTypeRoutesChallengeAndTraining(bool click, string scene, Transitions.GAMETYPE type, string restart, int cup)
    {
        // The preset map set must survive the Challenge route, which leaves cup 1; Training
        // replaces it with 7, 9, 13.
        Globals.mapSet = new[] { 1 };
        Open("ChooseType");
        if (click) ClickOn(Globals.GetChild(ct.buttons[1], "Border"), Camera.main);
        else { Stick("Vertical", 1); Assert.Equal(Color.yellow, Border(ct.buttons[1])); Stick("Vertical", -1); TapButton("Jump"); }
        Assert.Equal((scene, type, restart, cup), (Host.sceneName, Transitions.gameType, Globals.restartScreen, Globals.cup));
        Assert.Equal(cup == 1 ? new[] { 1 } : new[] { 7, 9, 13 }, Globals.mapSet);
    }

    [Fact]
    public void ChooseRaceHighlightWrapsInItsColumnAndCrossesColumns()
    {
        Open("ChooseRace");
        Stick("Vertical", 1);     // up from Skiing wraps to Diving
        Stick("Horizontal", 1);   // across to Gymnastics
        Stick("Vertical", -1);    // down wraps to Tennis
        // Only the highlighted button is yellow; the others stay white.
        Assert.Equal(Color.yellow, Border(cr.buttons[4]));
        Assert.Equal(Color.white, Border(cr.buttons[7]));
        Stick("Vertical", 1);     // up wraps to Gymnastics
        TapButton("Jump");
        Assert.Equal("Gymnastics", Host.sceneName);
    }

    [Theory]
    [InlineData(0, "English", 0.5f, false, "1/8\nSkiing", "Skiing")]       // Jump in the first second is ignored
    [InlineData(5, "English", 1.2f, true, "6/8\nTrampolining", "Trampolining")]
    [InlineData(8, "English", -1f, false, "Results", "FinalScores")]
    [InlineData(3, "Japanese", 1.2f, true, "4/8\n飛び込み", "Diving")]  // shown on the UI canvas
    public void IntrosSkipOnJumpAfterASecondAndEndInTheResults(int race, string language, float jumpAt, bool early, string text, string scene)
    {
        // The language must be set before the dictionary is rebuilt, so the intro text comes out
        // in that language.
        Globals.language = language; Globals.SetupDictionary();
        Globals.currentRace = race;
        Host.LoadScene("Intros");
        Frames(1);
        // For a non-European language the text goes on the UI canvas instead of the title, and the
        // canvas is turned on.
        Assert.Equal(text, Globals.nonEuropean(language) ? intros.alternativeText.text : Shown(intros.titleText));
        Assert.Equal(Globals.nonEuropean(language), intros.canvas.activeSelf);
        // A negative jumpAt means no jump; otherwise the clock is brought to jumpAt seconds after
        // load before Jump is tapped.
        if (jumpAt > 0) { Host.Run(jumpAt - Time.timeSinceLevelLoad); TapButton("Jump"); }
        Assert.Equal(early ? scene : "Intros", Host.sceneName);
        // Running on to 3.1 s after load passes the three-second limit, so the event or the
        // results screen must be loaded by then.
        Host.Run(3.1f - Time.timeSinceLevelLoad);
        Assert.Equal(scene, Host.sceneName);
    }

    [Theory]
    [InlineData(Transitions.GAMETYPE.CHALLENGE, "", 7, 0.9f, "gymnnasticsPro")]
    [InlineData(Transitions.GAMETYPE.TRAINING, "Pole Vault", 0, 1f, "polevaultPro")]  // training names its event itself
    [InlineData(Transitions.GAMETYPE.CHALLENGE, "", 3, 0.89f, null)]
    [InlineData(Transitions.GAMETYPE.TRAINING, "Hurdles", 0, -1f, null)]  // no score: the stored one stays
    public void NextRaceKeepsTheScoreAndAwardsTheEventAtNinetyPercent(Transitions.GAMETYPE type, string training, int race, float result, string award)
    {
        Host.Build(() => Make("Steam", null, typeof(SteamManager), typeof(SteamStatsAndAchievements)));
        Transitions.gameType = type; Transitions.trainingRace = training;
        // Presetting 0.5 shows whether a result replaces the stored score or, when it is negative,
        // leaves it.
        Globals.currentRace = race; Globals.levelScores[race] = 0.5f;
        // A result of 0.9 earns the award and 0.89 does not; in training the award follows
        // trainingRace, not currentRace.
        Transitions.NextRace(result);
        Frames(2);
        Assert.Equal(result < 0 ? 0.5f : result, Globals.levelScores[race]);
        Assert.Equal((race + 1, "ShowScore"), (Globals.currentRace, Host.sceneName));
        // All eight flags are compared, so at most the one expected achievement may be set.
        Assert.Equal(Pros.Select(p => p == award), Pros.Select(p => SteamUserStats.GetAchievement(p, out bool a) && a));
    }

    [Theory]
    [InlineData(1, 0.4f, "40%", true)]    // the croc laughs
    [InlineData(1, 0.5f, "50%", false)]
    [InlineData(0, 0f, "55%", false)]     // no event played yet
    public void ShowScoreCheersFromHalfElseTheCrocLaughsThenTheNextIntro(int race, float result, string text, bool croc)
    {
        // Starting from 4, totalWins shows whether the result counted as a win: below 0.5 it stays
        // 4, otherwise it becomes 5.
        PlayerPrefs.SetInt("totalWins", 4);
        Transitions.gameType = Transitions.GAMETYPE.CHALLENGE;
        // With race 0 no event has been played yet, and the screen still shows 55% and cheers.
        Globals.currentRace = race; Globals.levelScores[0] = result;
        Host.LoadScene("ShowScore");
        Frames(1);
        var sound = score.GetComponents<AudioSource>();
        Assert.Equal(text, Shown(score.titleText));
        Assert.Equal(croc ? 4 : 5, PlayerPrefs.GetInt("totalWins"));
        Assert.True(Globals.GetChild(score.players[croc ? Globals.CROC : MainGame.YOUR_CAR], "driver").GetComponent<Animation>().IsPlaying(croc ? "laughing" : "cheering2"));
        // A cheer plays the music (source 0); a laugh plays the laugh (source 1).
        Assert.Equal((!croc, croc), (sound[0].isPlaying, sound[1].isPlaying));
        // In a challenge the score screen leads on to the next event's intro after about three
        // seconds.
        Host.Run(3f);
        Assert.Equal("Intros", Host.sceneName);
    }

    [Theory]
    [InlineData("ChooseCharacter", false, "TitleScreen")]
    [InlineData("ChooseType", false, "ChooseCharacter")]
    [InlineData("ChooseType", true, "TitleScreen")]  // a network game leaves for the title
    [InlineData("ChooseRace", false, "ChooseType")]
    [InlineData("Challenge", false, "ChooseType")]
    [InlineData("Intros", false, "ChooseType")]
    public void EscapeGoesBack(string screen, bool host, string back)
    {
        // Only ChooseType uses isHost here; as host it leaves for the title instead of going back
        // to ChooseCharacter.
        MainGame.isHost = host;
        // The restart screen is set to ChooseType, the screen that Challenge, Intros and
        // ChooseRace go back to in these cases.
        Globals.restartScreen = "ChooseType";
        Open(screen);
        Tap(KeyCode.Escape);
        Assert.Equal(back, Host.sceneName);
    }
}
