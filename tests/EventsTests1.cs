/*
 * Drives four event scenes (hurdles, diving, darts, skiing) frame by frame and checks what each
 * one hands on. EventScene sets the static Globals and Transitions the way a training entry does,
 * registers a builder for the scene, and loads it. Each test class's Load fills that builder with
 * the scene's objects and keeps references to them in fields. The tests then press buttons, set
 * axes and send collision or trigger messages between fixed 0.02 s frames, standing in for the
 * physics engine. Finally they check the stored score, the scene that was loaded and the
 * achievement flags.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The host's side of an event: its scene built as the engine would load it (with the transition camera
/// and the persistent achievements holder), frames of one physics step each, and a player's presses.
/// </summary>
public abstract class EventScene : SceneTest
{
    /// <summary>
    /// One frame's length in seconds. Run turns a duration into a frame count by rounding, so
    /// Run(1.9f) steps 95 frames and Run(Step) steps one.
    /// </summary>
    protected const float Step = 0.02f;

    /// <summary>
    /// Six animals named "Fighter 1" to "Fighter 6". Each takes its position from at(index) with
    /// index 0 to 5, and each gets the same clips.
    /// </summary>
    protected static GameObject[] Animals(Func<int, Vector3> at, params string[] clips)
    {
        return Enumerable.Range(0, 6).Select(i => Animal("Fighter " + (i + 1), at(i), clips)).ToArray();
    }
    /// <summary>
    /// The Animation sits on the animal's "driver" child, so clip checks look there and not on the
    /// animal's root.
    /// </summary>
    protected static Animation Anims(GameObject animal) { return Globals.GetChild(animal, "driver").GetComponent<Animation>(); }
    protected static T With<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    /// <summary>
    /// A FadeToBlack whose quad is a MeshRenderer child, built the same way for every event that
    /// fades.
    /// </summary>
    protected static FadeToBlack Fader() { var f = Make("fade", null, typeof(FadeToBlack)).GetComponent<FadeToBlack>(); f.quad = Make("quad", f.gameObject, typeof(MeshRenderer)); return f; }

    /// <summary>Enters an event as ChooseRace would (training, the chosen animal or the default one when -1) and loads its scene.</summary>
    protected static void Enter(string scene, int animal, Action build)
    {
        // All globals are set before LoadScene, so the event's objects find them in place when
        // they start. An animal of -1 leaves YOUR_CAR as it is and clears customCharacter.
        Globals.Setup();
        Globals.currentRace = Globals.GetRaceNumber(scene);
        Globals.customCharacter = animal >= 0;
        if (animal >= 0) MainGame.YOUR_CAR = animal;
        Globals.skipLevels = false;
        Globals.restartScreen = "ChooseRace";
        Transitions.gameType = Transitions.GAMETYPE.TRAINING;
        Transitions.trainingRace = scene;
        // The stats holder is built outside the registered scene, and Stats finds it with
        // FindObjectOfType after the event has run.
        Host.Build(() => Make("stats", null, typeof(SteamStatsAndAchievements)));
        Host.Register(scene, () => {
            var t = Make("Transition Camera", null, typeof(Camera));
            With<Transitions>(t).quad = Make("quad", t, typeof(MeshRenderer));
            build();
        });
        // Loading runs the registered builder: first the transition camera with its quad, then the
        // test's own objects.
        Host.LoadScene(scene);
    }

    /// <summary>
    /// each runs before every frame, so an input or contact set there is seen in that same frame.
    /// </summary>
    protected static void Run(float seconds, Action each = null)
    {
        for (int i = 0; i < (int)Math.Round(seconds / Step); i++) { each?.Invoke(); Host.Frame(Step); }
    }
    /// <summary>
    /// done is checked before each frame. The assertion fails once the accumulated time reaches
    /// most, so most = 3 allows about 150 frames.
    /// </summary>
    protected static void RunUntil(Func<bool> done, float most, Action each = null)
    {
        for (float t = 0; !done(); t += Step) { Assert.True(t < most, "timed out"); each?.Invoke(); Host.Frame(Step); }
    }
    /// <summary>
    /// The button is held for exactly one frame and released before the next, which gives the event
    /// one press and not a held button.
    /// </summary>
    protected static void Press(string button) { Input.SetButton(button, true); Host.Frame(Step); Input.SetButton(button, false); }
    protected static void PressKey(KeyCode key) { Input.SetKey(key, true); Host.Frame(Step); Input.SetKey(key, false); }

    /// <summary>What the event handed on: the score stored for it and the score screen loaded.</summary>
    protected static void Scored(string scene, float score)
    {
        Assert.Equal("ShowScore", Host.sceneName);
        Assert.Equal(score, Globals.levelScores[Globals.GetRaceNumber(scene)], 4);
        Assert.Equal(Globals.GetRaceNumber(scene) + 1, Globals.currentRace);
    }
    protected static SteamStatsAndAchievements Stats { get { return UnityEngine.Object.FindObjectOfType<SteamStatsAndAchievements>(); } }
}

public class HurdlesTests : EventScene
{
    /// <summary>
    /// The lion's animal, players[Globals.LION]. Positions and clips are checked on it.
    /// </summary>
    GameObject you;
    GameObject[] obstacles;
    Hurdles hurdles;
    Text score;

    /// <summary>
    /// Player 0 starts at the origin and the rest at x = -5, one unit apart in z. The obstacles are
    /// kinematic boxes at x = 8, 14, 20, 26 in the order given. The end flag is at x = 30.
    /// </summary>
    void Load(params string[] obstacleNames)
    {
        Enter("Hurdles", Globals.LION, () => {
            GameObject[] players = Animals(i => i == 0 ? new Vector3(0, 0.5f, 0) : new Vector3(-5, 0.5f, i), "start_race", "running", "jump_over", "rocking");
            foreach (GameObject p in players) With<global::player>(p);
            var cam = MakeCamera("Main Camera", true, false);
            With<Follow>(cam.gameObject).owner = players[0];
            hurdles = Make("Hurdles", null, typeof(Hurdles), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).GetComponent<Hurdles>();
            hurdles.players = players; hurdles.maincamera = cam; hurdles.scoreText = score = Label("score");
            hurdles.footstep = new AudioClip("footstep", 0.2f); hurdles.redCardSound = new AudioClip("red card", 1f);
            hurdles.endFlag = Make("end flag"); hurdles.endFlag.transform.position = new Vector3(30, 0, 0);
            obstacles = obstacleNames.Select((n, i) => {
                GameObject o = Make(n, null, typeof(Rigidbody), typeof(BoxCollider));
                o.GetComponent<Rigidbody>().isKinematic = true;
                o.transform.position = new Vector3(8 + 6 * i, 0.5f, 0);
                return o;
            }).ToArray();
            you = players[Globals.LION];
        });
    }

    /// <summary>The host's contacts: the runner touches an obstacle that it is level with and not jumping over.</summary>
    void Contacts()
    {
        // A contact needs the runner within 0.3 of an obstacle in x and below y = 1.1. A runner
        // high in a jump therefore clears it without a message.
        foreach (GameObject o in obstacles)
            if (Mathf.Abs(o.transform.position.x - you.transform.position.x) < 0.3f && you.transform.position.y < 1.1f)
                you.SendMessage("OnCollisionEnter", new Collision(o.GetComponent<Collider>()));
    }

    [Fact]
    public void WaitsRunsJumpsAndScoresTheHurdlesHit()
    {
        // hurdle 1 sits at x = 8, so a jump pressed once the runner passes x = 6 starts two units
        // before it.
        Load("hurdle 1", "hurdle 2", "kingcroc");
        // For 1.9 s the runner stays on the start line and plays its start clip.
        Run(1.9f);
        Assert.Equal(0f, you.transform.position.x);
        Assert.True(Anims(you).IsPlaying("start_race"));
        RunUntil(() => you.transform.position.x >= 6, 3f);
        Assert.True(Anims(you).IsPlaying("running"));
        Press("Jump");
        // Contacts run before every frame until the event leaves its scene. The hits counted along
        // the way make the 0.9 stored and the "2" shown.
        RunUntil(() => Host.sceneName != "Hurdles", 10f, Contacts);
        Scored("Hurdles", 0.9f);
        Assert.Equal("2", score.text);
        Assert.True(Stats.hurdlesPro);
    }

    [Fact]
    public void CountsHurdlesCrocsAndPorcupinesOnceAndNoDoubleJump()
    {
        // Four obstacles: a hurdle, a porcupine, a croc and a stand rail.
        Load("hurdle 1", "porcupine", "kingcroc", "stand rail");
        Run(2.1f);
        // A contact with plain ground must not count as a hit.
        you.SendMessage("OnCollisionEnter", new Collision(Make("ground", null, typeof(BoxCollider)).GetComponent<Collider>()));
        // Each obstacle is touched twice. The test expects a score of 3 and three red cards, so
        // each counted kind scores once, and the second touch and the stand rail add nothing.
        foreach (GameObject o in obstacles.Concat(obstacles))
            you.SendMessage("OnCollisionEnter", new Collision(o.GetComponent<Collider>()));
        Assert.Equal("3", score.text);
        Assert.Equal(3, hurdles.GetComponent<AudioSource>().played.Count(c => c == "red card"));

        // A second Jump press 0.1 s after the first must not raise the jump. The highest point in
        // the following second is expected between 1.7 and 2.1.
        float top = 0;
        Press("Jump");
        Run(0.1f);
        Press("Jump");
        Run(1f, () => top = Mathf.Max(top, you.transform.position.y));
        Assert.InRange(top, 1.7f, 2.1f);
        // With skipLevels set, Skip ends the event at once and stores 0.
        Globals.skipLevels = true;
        Press("Skip");
        Scored("Hurdles", 0);
    }
}

public class DivingTests : EventScene
{
    Diving diving;
    /// <summary>
    /// you is the zebra's diver, divers[Globals.ZEBRA]. sharkGo holds the Animator and the Shark
    /// component.
    /// </summary>
    GameObject you, sharkGo;
    GameObject[] divers, boards, bitten;
    Text score, dive;

    void Load()
    {
        Enter("Diving", Globals.ZEBRA, () => {
            // Every diver starts at (-5.5, 3.84, index), which is the height of the first board.
            divers = Animals(i => new Vector3(-5.5f, 3.84f, i), "driving", "standing", "running", "climbing", "hands_up", "diving", "rocking", "showscore");
            foreach (GameObject d in divers) Make("score card", d, typeof(MeshRenderer));
            var cam = MakeCamera("Main Camera", true, false);
            With<DiveFollow>(cam.gameObject).owner = divers[0];
            boards = Enumerable.Range(1, 3).Select(i => Make("board " + i, null, typeof(SkinnedMeshRenderer))).ToArray();
            // The bitten boards start hidden. The shark's bite swaps one in for its whole board,
            // as the shark test checks.
            bitten = Enumerable.Range(1, 3).Select(i => Make("bitten board " + i)).ToArray();
            foreach (GameObject b in bitten) b.SetActive(false);
            sharkGo = Make("shark container", null, typeof(Animator), typeof(Shark), typeof(AudioSource));
            // The Animator starts disabled. The shark test waits for the event to enable it.
            sharkGo.GetComponent<Animator>().enabled = false;
            var shark = sharkGo.GetComponent<Shark>();
            shark.shark = Make("shark", sharkGo, typeof(Animation));
            shark.shark.GetComponent<Animation>().AddState("bite", 1f);
            shark.divingBoard1 = boards[0]; shark.divingBoard2 = boards[1]; shark.divingBoard3 = boards[2];
            shark.divingBoardBitten1 = bitten[0]; shark.divingBoardBitten2 = bitten[1]; shark.divingBoardBitten3 = bitten[2];
            shark.crunch = new AudioClip("crunch", 0.5f);
            diving = Make("Diving", null, typeof(Diving), typeof(AudioSource), typeof(AudioSource)).GetComponent<Diving>();
            diving.maincamera = cam; diving.divingBoard = boards; diving.divers = divers; diving.sharkContainer = sharkGo;
            diving.scoreText = score = Label("score"); diving.diveNumberText = dive = Label("dive number");
            diving.splashParticles = Make("splash", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            diving.splashAnimation = Make("splash animation", null, typeof(MeshRenderer));
            // Eleven materials named "0" to "10". The judges' cards are read back by these names.
            diving.numbers = Enumerable.Range(0, 11).Select(n => new Material { name = "" + n }).ToArray();
            diving.fadeToBlack = Fader();
            diving.creak = new AudioClip("creak", 1); diving.hitboard = new AudioClip("hitboard", 1); diving.rattle = new AudioClip("rattle", 1);
            diving.splash = new AudioClip("splash", 1); diving.footstep = new AudioClip("footstep", 0.2f);
            you = divers[Globals.ZEBRA];
        });
    }

    /// <summary>
    /// Counts the plays of a clip on the first AudioSource of the Diving object.
    /// </summary>
    int Heard(string clip) { return diving.GetComponent<AudioSource>().played.Count(c => c == clip); }

    /// <summary>Waits for the splash, then for the climb back (or the end).</summary>
    void Splash(int splashes)
    {
        // The wait is for the splash count to reach the given number, so earlier splashes are not
        // mistaken for this one.
        RunUntil(() => Heard("splash") == splashes, 4f);
        string before = dive.text;
        // After the splash, the dive counter changes when the diver is back for the next dive, or
        // the scene changes after the last one.
        RunUntil(() => Host.sceneName != "Diving" || dive.text != before, 6f);
    }

    /// <summary>Walks out to the tip, jumps, and once the board rattles under the launch turns by the Horizontal axis, one physics step a value.</summary>
    void Dive(params float[] turn)
    {
        // The dive now starting is the next one, so the rattle and splash this method waits for
        // are counts plus one.
        int splashes = Heard("splash") + 1;
        // 3 s, or 150 frames, of stick to the right walk the diver out to the tip.
        Input.SetAxis("Horizontal", 1);
        Run(3f);
        Input.SetAxis("Horizontal", 0);
        Press("Jump");
        // The nth rattle marks the nth launch. Turning starts only after it.
        RunUntil(() => Heard("rattle") == splashes, 3f);
        // Each value is held for exactly one frame. 35 values of 1 then 0.84 make the first dive's
        // turn.
        foreach (float x in turn) { Input.SetAxis("Horizontal", x); Host.Frame(Step); }
        Input.SetAxis("Horizontal", 0);
        Splash(splashes);
    }

    void Climb(float height)
    {
        // Vertical climbs the ladder until the diver is within 0.5 of the board height.
        Input.SetAxis("Vertical", 1);
        RunUntil(() => you.transform.position.y > height - 0.5f, 5f);
        Input.SetAxis("Vertical", 0);
        // One frame of stick to the right steps the diver onto the board.
        Input.SetAxis("Horizontal", 1); Host.Frame(Step); Input.SetAxis("Horizontal", 0);
    }

    [Fact]
    public void ThreeDivesScoredByTheTurnFromTheStart()
    {
        Load();
        // 35 full frames and one at 0.84 must give 48 points and the five other judges' cards 10,
        // 9, 10, 9, 10.
        Dive(Enumerable.Repeat(1f, 35).Append(0.84f).ToArray());
        Assert.Equal("48", score.text);
        Assert.Equal(new[] { "10", "9", "10", "9", "10" }, divers.Where(d => d != you).Select(d => Globals.GetChild(d, "score card").GetComponent<Renderer>().sharedMaterial.name));
        Assert.Equal("2/3", dive.text);
        Climb(8.35f);
        // 34 full frames on the second board must add 25 points, for 73.
        Dive(Enumerable.Repeat(1f, 34).ToArray());
        Assert.Equal("73", score.text);
        Climb(12.86f);
        // No turn on the third board adds nothing, and the event stores 73 / 150.
        Dive();
        Scored("Diving", 73 / 150f);
    }

    [Fact]
    public void TheSharkTakesADiverWhoWaitsAndItsBoardIsRefused()
    {
        Load();
        // After 5.1 s of waiting on the board, the shark's Animator is enabled in its "shark jump"
        // state.
        Run(5.1f);
        Assert.True(sharkGo.GetComponent<Animator>().enabled);
        Assert.Equal("shark jump", sharkGo.GetComponent<Animator>().currentState);
        // These messages are what the shark's animation events would send. They swap board 1 for
        // its bitten copy and make the diver fall.
        foreach (string e in new[] { "Bite", "BiteBoard1", "MakeFall" }) sharkGo.SendMessage(e);
        Assert.True(bitten[0].activeSelf && !boards[0].activeSelf);
        Splash(1);
        Assert.Equal("0", score.text);
        // Climbing back to the first board's height puts the diver at x = -6.4 and not out on the
        // board.
        Climb(3.84f);
        Assert.Equal(-6.4f, you.transform.position.x);
        Climb(8.35f);
        // A jump from the second board within half a second must leave the diver exactly where it
        // was.
        Press("Jump");
        Run(0.5f);
        Assert.Equal(new Vector3(-5.5f, 8.35f, 0), you.transform.position);
        // The shark's second jump state comes after a further 4.6 s of waiting.
        Run(4.6f);
        Assert.Equal("shark jump 2", sharkGo.GetComponent<Animator>().currentState);
        // Escape leaves for the restart screen set in Enter.
        PressKey(KeyCode.Escape);
        Assert.Equal("ChooseRace", Host.sceneName);
    }
}

public class DartsTests : EventScene
{
    Darts darts;
    Camera cam;
    /// <summary>
    /// aim is the wanted camera pitch and yaw in degrees. last and speed are the measured angles
    /// and their rate, updated by Steady each frame.
    /// </summary>
    Vector3 aim, last, speed;

    void Load()
    {
        Enter("Darts", Globals.RHINO, () => {
            cam = MakeCamera("Main Camera", true, false);
            With<Animator>(cam.gameObject); With<DartCamera>(cam.gameObject);
            var board = Make("dartboard", null, typeof(BoxCollider));
            // The board's collider is 2 units wide, so the texture's width of 1 spans 2 world
            // units. The wall at z = 1 takes darts that miss it.
            board.GetComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
            var wall = Make("wall", null, typeof(BoxCollider));
            wall.transform.position = new Vector3(0, 0, 1); wall.GetComponent<BoxCollider>().size = new Vector3(40, 40, 0.1f);
            darts = Make("Darts", null, typeof(Darts), typeof(AudioSource)).GetComponent<Darts>();
            darts.dartBoard = board; darts.boardTexture = Board();
            darts.players = Animals(i => Vector3.zero);
            darts.guiDarts = Enumerable.Range(0, 3).Select(i => Make("gui dart")).ToArray();
            darts.crocCamera = MakeCamera("croc camera", false); darts.crocCamera.gameObject.SetActive(false);
            darts.lever = Make("lever");
            darts.kingCroc = Make("king croc", null, typeof(Animation));
            darts.kingCroc.GetComponent<Animation>().AddState("pull_lever", 2);
            darts.dartPrefab = Host.Prefab(Make("dart"));
            darts.scoreText = Label("score"); darts.goesText = Label("goes"); darts.sights = Label("sights");
            darts.fadeToBlack = Fader();
            // createOnPlay is switched off on the big score text before the event starts.
            darts.bigScore = Make("big score", null, typeof(MakeText)); darts.bigScore.GetComponent<MakeText>().createOnPlay = false;
            darts.hitSound = new AudioClip("thud", 0.3f);
        });
    }

    /// <summary>A board texture by rings: bull red, outer bull green, single white, treble red, single black, double green, then grey.</summary>
    static Texture2D Board()
    {
        // r is the distance of the pixel's centre from the texture centre, in texture widths, so
        // the edges are at 0.5. Pixel (64, 64) has r of about 0.0055 and is bull red. A pixel at r
        // = 0.21 lies in the treble ring (0.19 to 0.23).
        var t = new Texture2D(128, 128);
        for (int x = 0; x < 128; x++)
            for (int y = 0; y < 128; y++)
            {
                float r = new Vector3((x + 0.5f) / 128 - 0.5f, (y + 0.5f) / 128 - 0.5f).magnitude;
                Color green = new Color(0, 0.5f, 0, 1), grey = new Color(0.5f, 0.5f, 0.5f, 1);
                t.SetPixel(x, y, r < 0.06f ? Color.red : r < 0.13f ? green : r < 0.19f ? Color.white : r < 0.23f ? Color.red : r < 0.3f ? Color.black : r < 0.345f ? green : grey);
            }
        return t;
    }

    /// <summary>
    /// Maps an euler angle in [0, 360) to [-180, 180). For 350: (350 + 540) % 360 = 170, and 170 -
    /// 180 = -10.
    /// </summary>
    static float Wrap(float a) { return (a + 540) % 360 - 180; }

    /// <summary>The player steadies the sights on the aim with the stick, against the drift.</summary>
    void Steady()
    {
        // Pitch and yaw are wrapped first, so an angle near 360 is read as a small negative one
        // and not as a large error.
        Vector3 e = cam.transform.eulerAngles;
        Vector3 now = new Vector3(Wrap(e.x), Wrap(e.y)), err = now - aim;
        // The rate is taken from the last sample, so the first call after a jump in last gives one
        // wild speed that the clamp limits.
        speed = (now - last) / Step; last = now;
        // The stick takes twice the error plus twice the rate, clamped to the stick's [-1, 1]. The
        // rate term damps the drift, so the sights settle rather than swing.
        Input.SetAxis("Vertical", Mathf.Clamp(2 * (err.x + speed.x), -1, 1));
        Input.SetAxis("Horizontal", Mathf.Clamp(-2 * (err.y + speed.y), -1, 1));
    }

    /// <summary>Aims at a point of the board given by its distance from the centre (in texture widths) and its angle clockwise from the top, throws, and waits out the flight.</summary>
    void Throw(float rho, float degrees)
    {
        float a = degrees * Mathf.Deg2Rad;
        // The target is 2 * rho world units from the board's centre along the angle, just in front
        // of the board. rho = 0.25 at 90 degrees gives (0.5, 0, -0.05).
        Vector3 d = new Vector3(2 * rho * Mathf.Sin(a), 2 * rho * Mathf.Cos(a), -0.05f) - cam.transform.position;
        // The pitch is the negated elevation over the horizontal distance, and the yaw is atan2 of
        // x over z. Both are converted to degrees to match the wrapped euler angles.
        aim = new Vector3(-Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)), Mathf.Atan2(d.x, d.z)) * Mathf.Rad2Deg;
        // The throw waits until the sights are within 0.01 degree of the aim and nearly still.
        RunUntil(() => (last - aim).magnitude < 0.01f && speed.magnitude < 0.01f, 10f, Steady);
        // Steady keeps running in the frame of the throw and during the 0.6 s flight, so the
        // sights don't drift while Space is held.
        Input.SetKey(KeyCode.Space, true); Steady(); Host.Frame(Step); Input.SetKey(KeyCode.Space, false);
        Run(0.6f, Steady);
    }

    [Fact]
    public void ThreeRoundsOfDartsAndTheCrocsLeverBetween()
    {
        Load();
        // IntroEnded is the message at the end of the camera's intro. After it the Animator must
        // be off, so it no longer moves the camera.
        cam.SendMessage("IntroEnded");
        Assert.False(cam.GetComponent<Animator>().enabled);
        for (int round = 1; round <= 3; round++)
        {
            // Round 1 aims at the treble ring at the top. Rounds 2 and 3 aim at the bull, which
            // the board's turn between rounds can't move.
            for (int i = 0; i < 3; i++) Throw(round == 1 ? 0.21f : 0, 0);
            Assert.DoesNotContain(darts.guiDarts, g => g.activeSelf);
            if (round == 3) break;
            // Between rounds the croc camera comes on while the croc pulls the lever. When it goes
            // off, the lever has turned to 340 degrees and all three gui darts are back.
            RunUntil(() => darts.crocCamera.gameObject.activeSelf, 5f, Steady);
            Assert.True(darts.kingCroc.GetComponent<Animation>().IsPlaying("pull_lever"));
            RunUntil(() => !darts.crocCamera.gameObject.activeSelf, 5f, Steady);
            Assert.Equal(340f, darts.lever.transform.localEulerAngles.z, 2);
            Assert.True(darts.guiDarts.All(g => g.activeSelf));
        }
        Assert.Equal("480", darts.scoreText.text);
        Assert.NotEqual(0f, darts.dartBoard.transform.eulerAngles.z);
        RunUntil(() => Host.sceneName != "Darts", 5f, Steady);
        // The event stores 480 out of 540.
        Scored("Darts", 480 / 540f);
        Assert.Equal("15", darts.goesText.text);
    }

    [Theory]
    [InlineData(0.1f, 0, 25)]
    [InlineData(0.16f, 0, 20)]
    [InlineData(0.21f, -18, 15)]
    [InlineData(0.32f, 90, 12)]
    [InlineData(0.26f, 180, 3)]
    [InlineData(0.45f, 45, 0)]
    [InlineData(0.6f, 0, 0)]
    public void ADartScoresItsSectorTimesItsRing(float rho, float degrees, int points)
    {
        // The rows show a sector value times a ring multiplier. At 0.32 and 90 degrees the dart
        // lands in the double ring (0.3 to 0.345) and 12 is expected. At 0.6 it lands past the
        // board's edge at 0.5, on the wall, and scores 0.
        Load();
        Throw(rho, degrees);
        Assert.Equal("" + points, darts.scoreText.text);
    }
}

public class SkiingTests : EventScene
{
    Skiing skiing;
    /// <summary>
    /// you is the skier that plays. ball is the rigid body the skier rides on, and it is what
    /// touches gems and trees.
    /// </summary>
    GameObject you, ball;
    GameObject[] players;

    void Load(int animal)
    {
        Enter("Skiing", animal, () => {
            ball = Make("ball", null, typeof(Rigidbody), typeof(SphereCollider), typeof(ballHitTree), typeof(AudioSource));
            // The ball starts on the slope plane that Contacts enforces: 6 * 0.866 - 10.4 * 0.5 is
            // about -0.004, so Contacts moves it only slightly.
            ball.transform.position = new Vector3(0, 6, 10.4f);
            ball.GetComponent<ballHitTree>().creak = new AudioClip("creak", 1);
            // Player 3 starts one unit above the ball and owns the two skis the event is given. An
            // animal of -1 plays it as you.
            players = Animals(i => i == 3 ? ball.transform.position + Vector3.up : new Vector3(-8, 6, 3 * i), "skiing", "jump");
            players[3].name = "Fighter 4 Elephant";
            // Every player follows the ball and carries ski children and a sphere collider.
            foreach (GameObject p in players) { With<FollowAll>(p).owner = ball; Make("ski.L", p); Make("ski.R", p); With<SphereCollider>(p); }
            var cam = MakeCamera("Main Camera", true, false);
            With<SolreDex.FighterAnimals.Hardware.SkiCameraFollow>(cam.gameObject);
            skiing = Make("Skiing", null, typeof(Skiing), typeof(AudioSource)).GetComponent<Skiing>();
            skiing.players = players; skiing.youBall = ball; skiing.maincamera = cam; skiing.ping = new AudioClip("ping", 0.2f);
            skiing.ski1 = Globals.GetChild(players[3], "ski.L"); skiing.ski2 = Globals.GetChild(players[3], "ski.R");
            skiing.timeText = Label("time"); skiing.scoreText = Label("score");
            GameObject gate = Make("gate");
            // A gate is two posts 8 units apart, each with its own material for the event to
            // colour.
            foreach (float x in new[] { 4f, -4f })
            {
                GameObject post = Make("post", gate, typeof(MeshRenderer));
                post.transform.localPosition = Vector3.right * x;
                post.GetComponent<Renderer>().material = new Material();
            }
            skiing.flagPair = Host.Prefab(gate);
            skiing.diamond = Host.Prefab(Make("gem", null, typeof(SphereCollider)));
            skiing.diamond.tag = "gem";
            skiing.ramp = Host.Prefab(Make("ramp"));
            skiing.endFlag = Host.Prefab(Make("finish"));
            skiing.trees = new[] { Host.Prefab(Make("pine", null, typeof(TreeBend), typeof(BoxCollider))) };
            skiing.trees[0].tag = "tree";
            you = players[animal < 0 ? 3 : animal];
        });
    }

    /// <summary>The host's contacts: the 30 degree slope holds the ball on it, and the ball enters each gem the skier reaches within the gem's size.</summary>
    void Contacts()
    {
        // n is the unit normal of a plane through the origin tilted 30 degrees: (0, cos 30, -sin
        // 30).
        var n = new Vector3(0, 0.866f, -0.5f);
        var body = ball.GetComponent<Rigidbody>();
        // Only the part of the position below the plane is removed, and only the velocity into it,
        // so the ball can leave the slope but never sink through it.
        ball.transform.position -= n * Mathf.Min(0, Vector3.Dot(ball.transform.position, n));
        body.velocity -= n * Mathf.Min(0, Vector3.Dot(body.velocity, n));
        // Gems ahead of the skier and within 3.5 in x are entered every frame while they exist.
        // The entry must remove a gem, or it would count again on the next frame.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("gem"))
            if (g.transform.position.z > you.transform.position.z && Mathf.Abs(g.transform.position.x - you.transform.position.x) < 3.5f)
                ball.SendMessage("OnTriggerEnter", g.GetComponent<Collider>());
    }

    [Fact]
    public void ASkierThroughEveryGateWithEveryGemScoresFull()
    {
        Load(Globals.LION);
        Run(0.5f);
        // Every tree the event places must have the rotation Euler(-90, 0, -90).
        GameObject[] trees = GameObject.FindGameObjectsWithTag("tree");
        Assert.NotEmpty(trees);
        Assert.All(trees, t => Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(-90, 0, -90), t.transform.rotation)));
        // The farthest gem is entered directly, which gives one point before any skiing.
        GameObject gem = GameObject.FindGameObjectsWithTag("gem").OrderByDescending(g => g.transform.position.z).First();
        ball.SendMessage("OnTriggerEnter", gem.GetComponent<Collider>());
        Run(Step, Contacts);
        Assert.Equal("1", skiing.scoreText.text);
        Assert.DoesNotContain(gem, GameObject.FindGameObjectsWithTag("gem")); // so the run past its spot adds nothing more
        Press("Jump");
        Assert.True(Anims(you).IsPlaying("jump"));
        // The run lasts until the scene changes. The full 30 must store a score of 1 and set
        // skiingPro.
        RunUntil(() => Host.sceneName != "Skiing", 30f, Contacts);
        Scored("Skiing", 1);
        Assert.Equal("30", skiing.scoreText.text);
        Assert.True(Stats.skiingPro);
    }

    [Fact]
    public void SteeringTurnsTheSkierAndTheEdgeTurnsItBack()
    {
        Load(Globals.LION);
        Input.SetAxis("Horizontal", 1);
        // Holding the stick right must carry the skier past x = 12 within 10 s, heading more than
        // half to the side.
        RunUntil(() => you.transform.position.x > 12, 10f, Contacts);
        float heading = you.transform.forward.x;
        Assert.True(heading > 0.5f);
        // With the stick still held, a further second at the edge must turn the heading back by at
        // least 0.1.
        Run(1f, Contacts);
        Assert.True(you.transform.forward.x < heading - 0.1f);
    }

    [Fact]
    public void TheBallBendsTreesAndWakesTheCrocAndTheSnowballTakesTreesAndTheSkier()
    {
        // -1 keeps the default animal, so you is players[3], the elephant.
        Load(-1);
        GameObject snowman = null, croc = null, snowball = null;
        // These are built outside the Skiing scene's builder after it has loaded. The croc is a
        // child of the snowman, and the snowball has a "captured" child.
        Host.Build(() => {
            snowman = Make("snowman", null, typeof(BoxCollider));
            croc = Make("Player Croc", snowman, typeof(Croc));
            Make("driver", croc, typeof(Animation)).GetComponent<Animation>().AddState("running", 1);
            Make("captured", snowball = Make("snowball", null, typeof(Snowball)));
        });
        Run(0.1f, Contacts);
        GameObject tree = GameObject.Find("tree");
        Quaternion upright = tree.transform.rotation;
        ball.SendMessage("OnTriggerEnter", tree.GetComponent<Collider>());
        Run(0.5f, Contacts);
        // While the ball is inside a tree's trigger the tree bends 30 degrees and creaks. After
        // the exit it stands up again.
        Assert.Equal(30f, Quaternion.Angle(upright, tree.transform.rotation), 1);
        Assert.Contains("creak", ball.GetComponent<AudioSource>().played);
        ball.SendMessage("OnTriggerExit", tree.GetComponent<Collider>());
        Run(0.5f, Contacts);
        Assert.Equal(0f, Quaternion.Angle(upright, tree.transform.rotation), 1);

        float x = croc.transform.position.x;
        // Entering the snowman's trigger makes the croc run 10 units toward -x within a second.
        ball.SendMessage("OnTriggerEnter", snowman.GetComponent<Collider>());
        Run(1f, Contacts);
        Assert.Equal(x - 10, croc.transform.position.x, 1);
        Assert.True(Anims(croc).IsPlaying("running"));

        Transform captured = snowball.transform.GetChild(0);
        // Ten trees and then the skier enter the snowball. The trees end up as children of
        // "captured", and the skier is parented there too.
        for (int i = 0; i < 10; i++) snowball.SendMessage("OnTriggerEnter", Make("tree", null, typeof(BoxCollider)).GetComponent<Collider>());
        snowball.SendMessage("OnTriggerEnter", you.GetComponent<Collider>());
        Assert.Equal(10, captured.childCount);
        Assert.Same(captured, you.transform.parent);
        Input.SetAxis("Horizontal", 1);
        Run(1f, Contacts);
        // Once the skier is captured, the stick must no longer steer the ball sideways.
        Assert.Equal(0f, ball.GetComponent<Rigidbody>().velocity.x, 3);
        // The snowball grows with the time passed. Its "captured" child keeps a world scale of 1
        // while it does.
        Assert.Equal(1 + 0.25f * Time.time, snowball.transform.localScale.x, 2);
        Assert.Equal(1f, captured.lossyScale.x, 2);
    }
}
