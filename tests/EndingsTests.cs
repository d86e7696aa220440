using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The endings (final scores, crowning, the king croc's dance, the podium), the Steam high
/// scores and the achievements, each started from its scene as the host would load it.</summary>
public class EndingsTests : SceneTest
{
    /// <summary>
    /// Sets the shared globals before each test; the tests use Globals.LION as the player's animal,
    /// matching YOUR_CAR.
    /// </summary>
    public EndingsTests()
    {
        Globals.Setup();
        Globals.customCharacter = true;
        Globals.language = "English";
        Globals.SetupDictionary();
        MainGame.YOUR_CAR = Globals.LION;
    }

    /// <summary>
    /// The Animal helper's animations are checked on its "driver" child, not on the root object.
    /// </summary>
    static Animation Anims(GameObject a) { return Globals.GetChild(a, "driver").GetComponent<Animation>(); }

    /// <summary>The title's persistent Steam objects, kept across the loads.</summary>
    static SteamStatsAndAchievements Steam()
    {
        // s is assigned inside the builder given to Host.Build and returned right after, so the
        // tests depend on that builder having run before Host.Build returns.
        SteamStatsAndAchievements s = null;
        Host.Build(() => {
            Make("SteamManager", null, typeof(SteamManager));
            s = Make("Stats", null, typeof(SteamStatsAndAchievements)).GetComponent<SteamStatsAndAchievements>();
        });
        return s;
    }
    /// <summary>
    /// The success result of GetAchievement is discarded; only the out flag is returned.
    /// </summary>
    static bool Achieved(string name) { SteamUserStats.GetAchievement(name, out bool a); return a; }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // Checks done before every frame and steps one 1/60 s frame at a time, so a budget of 30
        // allows about 1800 frames; on timeout it simply returns and the asserts that follow
        // report the failure.
        for (float t = 0; t < seconds && !done(); t += 1f / 60f) Host.Frame();
    }
    static void RunUntilLoaded(string scene, float seconds) { RunUntil(() => Host.loadedScenes.Contains(scene), seconds); }

    // ---------------------------------------------------------------- 20. final scores

    GameObject[] columns, players;
    GameObject king;
    Text midText;

    /// <summary>
    /// Every one of the eight level scores is set to the same fraction, so the total is easy to
    /// predict: 0.8 gives 8 × 0.8 × 100 = 640%.
    /// </summary>
    void FinalScoresScene(float score)
    {
        for (int i = 0; i < 8; i++) Globals.levelScores[i] = score;
        Host.Register("FinalScores", () => {
            var cam = MakeCamera("Main Camera");
            var crocCam = MakeCamera("croc cam", false);
            king = Make("king croc", null, typeof(Animation));
            king.GetComponent<Animation>().AddState("laughing_sitting", 2);
            // Nine columns are made: eight for the event towers and a ninth, column 8, which the
            // tests watch being pushed.
            columns = Enumerable.Range(0, 9).Select(i => Make("column " + i, null, typeof(Rigidbody))).ToArray();
            // Gravity is off so the columns stay where the scene moves them, and IndexOf places
            // column i at x = 2i, so column 7 is at x 14.
            foreach (var c in columns) { c.GetComponent<Rigidbody>().useGravity = false; c.transform.position = new Vector3(2 * Array.IndexOf(columns, c), 0, 0); }
            players = Enumerable.Range(0, 6).Select(i => Animal("animal " + i, new Vector3(-2, 0, i), 100, "standing", "running", "waving", "pushing")).ToArray();
            for (int i = 0; i < 8; i++) Make("label 1 (" + i + ")", null, typeof(MeshRenderer));
            // The main camera follows the first player through a Follow component.
            cam.gameObject.AddComponent<Follow>().owner = players[0];
            midText = Make("mid text", null, typeof(Text)).GetComponent<Text>();
            var fs = Make("final scores", null, typeof(AudioSource)).AddComponent<FinalScores>();
            fs.mainCamera = cam; fs.crocCam = crocCam; fs.kingCroc = king; fs.collumns = columns; fs.players = players;
            // The textures are named label0 to label7, so the test can check which one lands on
            // each label object.
            fs.gameLabels = Enumerable.Range(0, 8).Select(i => new Texture2D(1, 1) { name = "label" + i }).ToArray();
            fs.laughing = new AudioClip("laughing", 2); fs.crash = new AudioClip("crash", 1); fs.dragStone = new AudioClip("drag", 1);
            fs.midText = midText;
        });
        Host.LoadScene("FinalScores");
    }

    [Fact]
    public void FinalScoresRaiseTheTowerSaveTheHighScoreAndToppleTheKing()
    {
        // With 0.8, column i is expected at height 0.48 × 0.8 × (i + 1): 0.384 for column 0 and
        // 3.072 for column 7.
        FinalScoresScene(0.8f);
        Frames(1);
        Assert.Equal("label3", GameObject.Find("label 1 (3)").GetComponent<Renderer>().material.mainTexture.name);
        // The result text only gains a line break once both lines, the percentage and the verdict,
        // are shown.
        RunUntil(() => midText.text.Contains("\n"), 30);
        for (int i = 0; i < 8; i++) Assert.Equal(0.48f * 0.8f * (i + 1), columns[i].transform.position.y, 3);
        // The player's animal ends up parented to the top column, which is why its world x equals
        // column 7's x of 14.
        Assert.Same(columns[7].transform, players[Globals.LION].transform.parent);
        Assert.Equal(14f, players[Globals.LION].transform.position.x, 3);
        Assert.Equal("640%\nYou toppled the king!", midText.text);
        Assert.True(Globals.win);
        Assert.Equal(640, Globals.finalScore);
        Assert.Equal(640, PlayerPrefs.GetInt("HighScore", 0));
        // After a win the crowning scene is expected to load within 4 seconds.
        RunUntilLoaded("crowning", 4);
        Assert.Equal("crowning", Host.sceneName);
    }

    /// <summary>75% of the top score topples the king (the push of 33); below it the push scales
    /// to fall short and the king laughs. The stored high score only ever rises.</summary>
    [Theory]
    [InlineData(0.75f, 500, 600, "crowning")]
    [InlineData(0.74f, 600, 600, "king_croc_dance")]
    public void SeventyFivePercentTopplesTheKingAndOnlyAHigherTotalIsKept(float score, int oldHigh, int high, string scene)
    {
        // The old high score is seeded and win cleared, so the asserts only see what this run
        // writes.
        PlayerPrefs.SetInt("HighScore", oldHigh);
        Globals.win = false;
        FinalScoresScene(score);
        RunUntil(() => midText.text.Contains("\n"), 30);
        Assert.Equal(high, PlayerPrefs.GetInt("HighScore", 0));
        bool win = scene == "crowning";
        Assert.Equal(win, Globals.win);
        // Worked values: a win gives 33 × fixedDeltaTime; 0.74 gives 74 × 27 / 75 = 26.64 ×
        // fixedDeltaTime on the ninth column.
        Assert.Equal((win ? 33f : 74 * 27f / 75) * Time.fixedDeltaTime, columns[8].GetComponent<Rigidbody>().velocity.x, 3);
        // 0.75 × 8 × 100 = 600% beats the old 500 and is stored; 0.74 gives 592%, below the old
        // 600, so 600 stays.
        Assert.Equal(win ? "600%\nYou toppled the king!" : "592%\nNot good enough!", midText.text);
        Assert.Equal(!win, king.GetComponent<Animation>().IsPlaying("laughing_sitting"));
        RunUntilLoaded(scene, 4);
        Assert.Equal(scene, Host.sceneName);
    }

    // ---------------------------------------------------------------- 21. crowning

    [Fact]
    public void CrowningDropsTheCrownGrowsTheAnimalFliesAndReturnsToTheTitle()
    {
        // The Steam objects are built before the load so the crowning scene can set wonGame on
        // them.
        var stats = Steam();
        Globals.finalScore = 800;
        GameObject[] animals = null; GameObject cam = null, crown = null, rainbow = null;
        Host.Register("crowning", () => {
            cam = Make("Main Camera");
            cam.transform.position = new Vector3(0, 2, -5);
            animals = Enumerable.Range(0, 6).Select(i => Animal("animal " + i, new Vector3(0, 0, 5), 100, "waving", "cheering2", "diving")).ToArray();
            // Each animal gets a crown under its driver at local (0, 1, 0); the lion's crown is
            // the one watched.
            foreach (var a in animals) Make("crown", Globals.GetChild(a, "driver")).transform.localPosition = new Vector3(0, 1, 0);
            crown = Globals.GetChild(animals[Globals.LION], "crown");
            rainbow = Make("rainbow");
            var c = Make("crowning", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).AddComponent<Crowning>();
            c.animals = animals; c.mainCamera = cam; c.rainbow = rainbow; c.rainbowTrail = Make("trail");
            c.icons = Enumerable.Range(0, 6).Select(i => new Material { name = "icon" + i }).ToArray();
            c.flags = new[] { Make("flag", null, typeof(MeshRenderer)) };
            c.GetComponents<AudioSource>()[1].clip = new AudioClip("whoosh", 1);
            c.GetComponents<AudioSource>()[2].clip = new AudioClip("grow", 4);
        });
        Host.LoadScene("crowning");
        Frames(2);
        Assert.True(stats.wonGame);
        // Only the animal at index 5, the player's, is expected to stay active.
        Assert.Equal(new[] { false, false, false, false, false, true }, animals.Select(a => a.activeSelf));
        Assert.True(rainbow.activeSelf);
        // After 3.1 seconds the crown is back at its local rest position and wonGame has reached
        // Steam.
        Host.Run(3.1f);
        Assert.Equal(new Vector3(0, 1, 0), crown.transform.localPosition);
        Assert.True(Achieved("wonGame"));
        Host.Run(3.1f);
        GameObject you = animals[Globals.LION];
        // By 6.2 seconds the player's animal has grown to six times its scale.
        Assert.Equal(6f, you.transform.localScale.x, 3);
        // The camera pulls back from the animal six times as far, so the animal stays framed.
        Assert.Equal(11f, cam.transform.position.y, 3);
        // On z: the camera starts 10 in front of the animal at z 5, and six times that distance
        // from z 5 puts it at -55.
        Assert.Equal(-55f, cam.transform.position.z, 3);
        Assert.True(you.transform.position.y > 0);
        Assert.True(Anims(you).IsPlaying("diving"));
        // The scene is expected to return to the title within 11 more seconds.
        RunUntilLoaded("TitleScreen", 11);
        Assert.Equal("TitleScreen", Host.sceneName);
    }

    // ---------------------------------------------------------------- 22. king croc dance

    GameObject croc;
    Camera[] danceCams;
    ColorCycle carpet;

    /// <summary>
    /// Builds the dance scene: the croc starts at z 4, the carpet's colour cycling starts disabled,
    /// and the second camera starts off.
    /// </summary>
    void DanceScene()
    {
        Host.Register("king_croc_dance", () => {
            croc = Animal("king croc", new Vector3(0, 0, 4), 100, "running", "dancing", "dancing2");
            var animals = Enumerable.Range(0, 6).Select(i => Animal("animal " + i, new Vector3(i, 0, 0), 100, "playing_trumpet", "standing")).ToArray();
            carpet = Make("carpet", null, typeof(MeshRenderer)).AddComponent<ColorCycle>();
            carpet.enabled = false;
            danceCams = new[] { MakeCamera("Main Camera"), MakeCamera("cam 2", false) };
            danceCams[1].enabled = false;
            var d = Make("dance", null, typeof(AudioSource)).AddComponent<KingCrocDance>();
            d.kingCroc = croc; d.animals = animals; d.carpet = carpet.gameObject; d.cameras = danceCams;
            // The croc's music is a 10-second clip.
            d.kingcroc = new AudioClip("king croc", 10);
            d.walkSpeed = -2;   // the scene walks the croc towards the camera (-z)
        });
        Host.LoadScene("king_croc_dance");
    }

    [Fact]
    public void KingCrocWalksInDancesAndLeavesWhenItsMusicEnds()
    {
        DanceScene();
        Host.Run(1);
        // Worked: z 4 plus walkSpeed -2 for 1 second gives 2, so the croc is still walking in.
        Assert.Equal(2f, croc.transform.position.z, 1);
        Assert.True(Anims(croc).IsPlaying("running"));
        Host.Run(2);
        Assert.True(Anims(croc).IsPlaying("dancing"));
        // By 3 seconds the croc is dancing and the carpet's colour cycling has been enabled.
        Assert.True(carpet.enabled);
        Host.Run(4.6f);
        // By 7.6 seconds the view has switched from the main camera to the second one.
        Assert.Equal(new[] { false, true }, danceCams.Select(c => c.enabled));
        Host.Run(4);
        Assert.True(Anims(croc).IsPlaying("dancing2"));
        // The music is expected to have been played exactly once.
        Assert.Equal(new[] { "king croc" }, GameObject.Find("dance").GetComponent<AudioSource>().played);
        RunUntilLoaded("TitleScreen", 1);
        Assert.Equal("TitleScreen", Host.sceneName);
    }

    [Fact]
    public void EscapeEndsTheDanceOnlyOnceItHasBegun()
    {
        DanceScene();
        // Escape in the first frame is ignored; after 3 seconds, once the dance has begun, the
        // same key returns to the title.
        Tap(KeyCode.Escape);
        Assert.Equal("king_croc_dance", Host.sceneName);
        Host.Run(3);
        Tap(KeyCode.Escape);
        Assert.Equal("TitleScreen", Host.sceneName);
    }

    // ---------------------------------------------------------------- 23. podium

    GameObject[] cars, info;
    GameObject window, back, close;
    Camera gui;

    /// <summary>
    /// Builds the podium scene. Each car has a Pointer with a face whose second material slot
    /// receives a number texture, and each car starts inactive until placed. The back button sits
    /// under "left gui" at (2, 8, 0) and the close button under the scores window; both are clicked
    /// through the orthographic gui camera.
    /// </summary>
    void PodiumScene()
    {
        Host.Register("Podium", () => {
            for (int i = 0; i < 6; i++) { Make("icon" + i); Make("PlayerInfo" + (i + 1)); }
            cars = Enumerable.Range(0, 6).Select(i => Animal("car " + i, Vector3.zero, 100, "driving", "cheering2")).ToArray();
            foreach (var car in cars)
            {
                Make("face", Make("Pointer", car), typeof(MeshRenderer)).GetComponent<Renderer>().sharedMaterials = new Material[2];
                car.SetActive(false);
            }
            info = Enumerable.Range(0, 6).Select(i => Make("score " + i, null, typeof(TextMesh))).ToArray();
            gui = MakeCamera("gui camera", false);
            gui.orthographicSize = 10;
            var left = Make("left gui");
            back = Make("backButton", left, typeof(BoxCollider));
            back.transform.localPosition = new Vector3(2, 8, 0);
            window = Make("scores window");
            close = Make("Close Button", window, typeof(BoxCollider));
            var pivot = Make("camera pivot", null, typeof(Animation));
            pivot.GetComponent<Animation>().AddState("PodiumCameraLeft", 4);
            pivot.GetComponent<Animation>().AddState("PodiumCameraRight", 4);
            var podiumCam = Make("podium camera", pivot, typeof(Camera), typeof(AudioSource));
            podiumCam.transform.localPosition = new Vector3(0, 0, -5);
            var p = podiumCam.AddComponent<Podium>();
            p.cameraPivot = pivot; p.cars = cars; p.guiCamera = gui; p.leftGUI = left; p.scoresWindow = window;
            p.scoreInfo = info; p.clickSound = new AudioClip("click", 0.2f);
            p.numbers = Enumerable.Range(0, 6).Select(i => new Texture2D(1, 1) { name = "number" + i }).ToArray();
        });
        Host.LoadScene("Podium");
        Frames(2);
    }

    [Fact]
    public void PodiumRanksTheSixByScoreOrderAndGoesBackOrClosesTheScores()
    {
        var stats = Steam();
        int[] order = { Globals.LION, Globals.GIRAFFE, Globals.HIPPO, Globals.RHINO, Globals.ZEBRA, Globals.ELEPHANT };
        // Scores run 30, 25, 20, 15, 10, 5, so place i + 1 gets 30 − 5i.
        for (int i = 0; i < 6; i++) { Globals.scoreOrder[i].carNumber = order[i]; Globals.scoreOrder[i].score = 30 - 5 * i; }
        // Only the animal at index 5, the lion, is played by a person (player 0); -1 marks the
        // others as unplayed.
        Globals.animalToPlayer = new[] { -1, -1, -1, -1, -1, 0 };
        // With these values the test expects completedARace and unlockedAMovie both to reach
        // Steam.
        Globals.totalPoints = 0; Globals.pointsLastSession = 6; Movies.unlockedAll = false;
        PodiumScene();
        // First place stands raised at (0, 1, 3); second and sixth stand at ground level on either
        // side.
        Assert.Equal(new Vector3(0, 1, 3), cars[Globals.LION].transform.position);
        Assert.Equal(new Vector3(2.7f, 0, 3), cars[Globals.GIRAFFE].transform.position);
        Assert.Equal(new Vector3(10.6896f - 2.7f, 0, 3), cars[Globals.ELEPHANT].transform.position);
        Assert.Equal("1st ...... 30", info[0].GetComponent<TextMesh>().text);
        Assert.Equal("6th ...... 5", info[5].GetComponent<TextMesh>().text);
        Assert.Equal(new Vector3(-7.7f, 3, 0), GameObject.Find("icon" + Globals.ELEPHANT).transform.localPosition);
        // The winner's face shows number0 in material slot 1, the slot after the base material.
        Assert.Equal("number0", Globals.GetChild(cars[Globals.LION], "face").GetComponent<Renderer>().materials[1].mainTexture.name);
        // The hippo is not played by a person, so its pointer is expected to be hidden.
        Assert.False(Globals.GetChild(cars[Globals.HIPPO], "Pointer").activeSelf);
        Assert.True(stats.completedARace && Achieved("completedARace") && Achieved("unlockedAMovie"));
        // The scores window starts hidden at y -100, slides in to 0 within 2.2 seconds, and Close
        // sends it back to -100.
        Assert.Equal(-100f, window.transform.position.y);
        Host.Run(2.2f);
        Assert.Equal(0f, window.transform.position.y);
        ClickOn(close, gui);
        Assert.Equal(-100f, window.transform.position.y);
        ClickOn(back, gui);
        Assert.Equal("TitleScreen", Host.sceneName);
    }

    [Fact]
    public void APlaceWithNoCarIsLeftEmptyAndThePodiumStillSetsUp()
    {
        var stats = Steam();
        Globals.Setup();
        // Sixth place has no car (-1); the podium must still set up without a car there.
        Globals.scoreOrder[5].carNumber = -1;
        PodiumScene();
        // With the sixth place empty, icon4 is expected at height 5 and car 5 stays inactive.
        Assert.Equal(new Vector3(-7.7f, 5, 0), GameObject.Find("icon4").transform.localPosition);
        Assert.False(cars[5].activeSelf);
        Assert.True(stats.completedARace);
    }

    // ---------------------------------------------------------------- 24. high scores

    static readonly Type Leaderboards = typeof(Globals).Assembly.GetType("CSteamLeaderboards");
    /// <summary>
    /// Invokes a public method of CSteamLeaderboards, found by name at run time, and returns its
    /// result boxed.
    /// </summary>
    static object Call(object o, string method, params object[] args) { return Leaderboards.GetMethod(method).Invoke(o, args); }

    Component board;
    Text output;
    GameObject panel;

    /// <summary>
    /// The Steam manager is built persistently, then the scene gets an output text, a panel for
    /// rows and a row prefab with Score and Name texts. GetField with only a name finds public
    /// fields, so these three are set on the component's public fields.
    /// </summary>
    void HighScoresScene()
    {
        Host.Build(() => Make("SteamManager", null, typeof(SteamManager)));
        Host.Register("HighScores", () => {
            output = Make("output", null, typeof(Text)).GetComponent<Text>();
            panel = Make("panel");
            var row = Host.Prefab(Make("row"));
            Make("Score", row, typeof(Text)); Make("Name", row, typeof(Text));
            board = Make("leaderboards", null, Leaderboards).GetComponent(Leaderboards);
            Leaderboards.GetField("output").SetValue(board, output);
            Leaderboards.GetField("highScoreButton").SetValue(board, row);
            Leaderboards.GetField("highScorePanel").SetValue(board, panel);
        });
        Host.LoadScene("HighScores");
    }
    /// <summary>
    /// Reads the chosen column's text from each row under the panel, in child order.
    /// </summary>
    string[] Rows(string column = "Score") { return panel.transform.Cast<Transform>().Select(r => Globals.GetChild(r.gameObject, column).GetComponent<Text>().text).ToArray(); }

    [Fact]
    public void HighScoresFindTheBoardAndShowTheEntriesAroundThePlayer()
    {
        SteamStandIn.AddLeaderboard("High scores");
        // Entries 100 to 900 for users 1 to 9, plus the player's 250, make ten entries with the
        // player 8th.
        for (int i = 1; i <= 9; i++) { SteamStandIn.AddEntry("High scores", (ulong)i, 100 * i); SteamStandIn.Names[(ulong)i] = "P" + i; }
        SteamStandIn.AddEntry("High scores", SteamStandIn.LocalUser, 250);
        HighScoresScene();
        Frames(3);
        // The player is 8th of 10: ranks 4 to 10 come down, best first, each with its owner's name.
        Assert.Equal(new[] { "600", "500", "400", "300", "250", "200", "100" }, Rows());
        Assert.Equal(new[] { "P6", "P5", "P4", "P3", "Player", "P2", "P1" }, Rows("Name"));
        // Uploading 650 lifts the player past 600 to 4th: 900, 800, 700, 650.
        Assert.True((bool)Call(board, "UploadScore", 650));
        Frames(2);
        Assert.EndsWith("Uploaded\n", output.text);
        Assert.Equal(4, SteamStandIn.GetRank("High scores", SteamStandIn.LocalUser));
        Call(board, "GetLeaderboard");
        Frames(3);
        // A second lookup replaces the rows: ranks 1 to 9 now.
        Assert.Equal(new[] { "900", "800", "700", "650", "600", "500", "400", "300", "200" }, Rows());
    }

    /// <summary>KeepBest on the high-score table (highest first) keeps the higher of the two; with
    /// no "High scores" board the lookup fails and nothing can be uploaded.</summary>
    [Theory]
    [InlineData(true, 300, 500)]
    [InlineData(true, 700, 700)]
    [InlineData(false, 700, 0)]
    public void UploadKeepsTheBestScoreAndAFailedLookupRefusesIt(bool boardExists, int upload, int kept)
    {
        // Cases: with a stored 500, uploading 300 keeps 500 and 700 replaces it; without the board
        // the upload fails and the score read back is 0.
        if (boardExists) SteamStandIn.AddEntry("High scores", SteamStandIn.LocalUser, 500);
        HighScoresScene();
        Frames(3);
        Assert.Equal(boardExists, (bool)Call(board, "UploadScore", upload));
        Frames(2);
        SteamStandIn.TryGetScore("High scores", SteamStandIn.LocalUser, out int score);
        Assert.Equal(kept, score);
        // The "could not be found" message must appear exactly when no board exists.
        Assert.Equal(boardExists, !output.text.Contains("Leaderboard could not be found"));
        // NewHighScore ends its output with "Done" when the board was found, otherwise with "No
        // leaderboard found".
        Call(board, "NewHighScore");
        Assert.EndsWith(boardExists ? "Done\n" : "No leaderboard found\n", output.text);
    }

    // ---------------------------------------------------------------- 25. achievements

    /// <summary>Each event won at 90% or more sets its flag, which reaches Steam under its name.</summary>
    [Theory]
    [InlineData("Skiing", "skiingPro")]
    [InlineData("Hurdles", "hurdlesPro")]
    [InlineData("Darts", "dartsPro")]
    [InlineData("Diving", "divingPro")]
    [InlineData("Tennis", "tennisPro")]
    [InlineData("Trampolining", "trampoliningPro")]
    [InlineData("Pole Vault", "polevaultPro")]
    [InlineData("Gymnastics", "gymnnasticsPro")]
    public void AnEventWonWellReachesSteamAsItsAchievement(string race, string achievement)
    {
        Steam();
        // A training run of a single event; NextRace with 0.9 scores it at exactly the 90%
        // threshold.
        Transitions.gameType = Transitions.GAMETYPE.TRAINING;
        Transitions.trainingRace = race;
        Transitions.NextRace(0.9f);
        Frames(1);
        Assert.True(Achieved(achievement));
        // Exactly one of the eight event achievements may be set, so each event sets only its own.
        Assert.Equal(1, new[] { "skiingPro", "hurdlesPro", "dartsPro", "divingPro", "tennisPro", "trampoliningPro", "polevaultPro", "gymnnasticsPro" }.Count(Achieved));
    }

    [Fact]
    public void ResetClearsTheFlagsAndSteamAndAFlagSetAgainReachesSteamAgain()
    {
        var stats = Steam();
        // Each change is followed by one frame, which is what the test allows for the flags to
        // reach Steam.
        stats.wonGame = stats.completedARace = true;
        Frames(1);
        Assert.True(Achieved("wonGame") && Achieved("completedARace"));
        // The reset must clear both the local flag and Steam; setting the flag again must reach
        // Steam a second time.
        SteamStatsAndAchievements.ResetAchievements();
        Frames(1);
        Assert.False(stats.wonGame || Achieved("wonGame") || Achieved("completedARace"));
        stats.wonGame = true;
        Frames(1);
        Assert.True(Achieved("wonGame"));
    }
}
