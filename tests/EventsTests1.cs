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
    protected const float Step = 0.02f;

    protected static GameObject Animal(string name, Vector3 at, params string[] clips)
    {
        GameObject a = Make(name);
        a.transform.position = at;
        var anims = Make("driver", a, typeof(Animation)).GetComponent<Animation>();
        foreach (string c in clips) anims.AddState(c, 1f);
        return a;
    }
    protected static GameObject[] Animals(Func<int, Vector3> at, params string[] clips)
    {
        return Enumerable.Range(0, 6).Select(i => Animal("Fighter " + (i + 1), at(i), clips)).ToArray();
    }
    protected static Text Label(string name) { return Make(name, null, typeof(Text)).GetComponent<Text>(); }
    protected static Animation Anims(GameObject animal) { return Globals.GetChild(animal, "driver").GetComponent<Animation>(); }
    protected static T With<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
    protected static FadeToBlack Fader() { var f = Make("fade", null, typeof(FadeToBlack)).GetComponent<FadeToBlack>(); f.quad = Make("quad", f.gameObject, typeof(MeshRenderer)); return f; }

    /// <summary>Enters an event as ChooseRace would (training, the chosen animal or the default one when -1) and loads its scene.</summary>
    protected static void Enter(string scene, int animal, Action build)
    {
        Globals.Setup();
        Globals.currentRace = Globals.GetRaceNumber(scene);
        Globals.customCharacter = animal >= 0;
        if (animal >= 0) MainGame.YOUR_CAR = animal;
        Globals.skipLevels = false;
        Globals.restartScreen = "ChooseRace";
        Transitions.gameType = Transitions.GAMETYPE.TRAINING;
        Transitions.trainingRace = scene;
        Host.Build(() => Make("stats", null, typeof(SteamStatsAndAchievements)));
        Host.Register(scene, () => {
            var t = Make("Transition Camera", null, typeof(Camera));
            With<Transitions>(t).quad = Make("quad", t, typeof(MeshRenderer));
            build();
        });
        Host.LoadScene(scene);
    }

    protected static void Run(float seconds, Action each = null)
    {
        for (int i = 0; i < (int)Math.Round(seconds / Step); i++) { each?.Invoke(); Host.Frame(Step); }
    }
    protected static void RunUntil(Func<bool> done, float most, Action each = null)
    {
        for (float t = 0; !done(); t += Step) { Assert.True(t < most, "timed out"); each?.Invoke(); Host.Frame(Step); }
    }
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
    GameObject you;
    GameObject[] obstacles;
    Hurdles hurdles;
    Text score;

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
        foreach (GameObject o in obstacles)
            if (Mathf.Abs(o.transform.position.x - you.transform.position.x) < 0.3f && you.transform.position.y < 1.1f)
                you.SendMessage("OnCollisionEnter", new Collision(o.GetComponent<Collider>()));
    }

    [Fact]
    public void WaitsRunsJumpsAndScoresTheHurdlesHit()
    {
        Load("hurdle 1", "hurdle 2", "kingcroc");
        Run(1.9f);
        Assert.Equal(0f, you.transform.position.x);
        Assert.True(Anims(you).IsPlaying("start_race"));
        RunUntil(() => you.transform.position.x >= 6, 3f);
        Assert.True(Anims(you).IsPlaying("running"));
        Press("Jump");
        RunUntil(() => Host.sceneName != "Hurdles", 10f, Contacts);
        Scored("Hurdles", 0.9f);
        Assert.Equal("2", score.text);
        Assert.True(Stats.hurdlesPro);
    }

    [Fact]
    public void CountsHurdlesCrocsAndPorcupinesOnceAndNoDoubleJump()
    {
        Load("hurdle 1", "porcupine", "kingcroc", "stand rail");
        Run(2.1f);
        foreach (GameObject o in obstacles.Concat(obstacles))
            you.SendMessage("OnCollisionEnter", new Collision(o.GetComponent<Collider>()));
        Assert.Equal("3", score.text);
        Assert.Equal(3, hurdles.GetComponent<AudioSource>().played.Count(c => c == "red card"));

        float top = 0;
        Press("Jump");
        Run(0.1f);
        Press("Jump");
        Run(1f, () => top = Mathf.Max(top, you.transform.position.y));
        Assert.InRange(top, 1.7f, 2.1f);
    }
}
