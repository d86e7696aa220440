/*
 * Plays four events (tennis, trampolining, pole vault, gymnastics) against scenes built in each
 * test class's constructor. EventTest sets the globals for the event's race number and makes the
 * hippo the player's animal. Each constructor then builds that race's objects through Host.Build
 * and keeps references to them. The tests step frames with Play at 1/60 s, or with Host.Frame at
 * 0.02 s, stand in for the physics engine's contacts, and set axes. They end with AssertScored on
 * the stored score and the ShowScore scene. LeavingAnEventTests reuses the constructors to build
 * each event and then leaves it with Escape.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The host's part shared by the four events: animals with their "driver" and clips, and the event's start.</summary>
public abstract class EventTest : SceneTest
{
    /// <summary>
    /// race is the index into Globals.levelScores that the event stores into. The hippo is the
    /// chosen animal, so each test's you is players[Globals.HIPPO].
    /// </summary>
    protected EventTest(int race)
    {
        Globals.Setup(); Globals.currentRace = race;
        Globals.customCharacter = true; MainGame.YOUR_CAR = Globals.HIPPO;
        Globals.restartScreen = "ChooseRace";
    }


    /// <summary>
    /// The component is configured before it is returned, inside the same Build call that makes the
    /// scene.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> set) where T : Component { var c = go.AddComponent<T>(); set(c); return c; }

    /// <summary>Runs frames until the event hands its score on (or the time runs out).</summary>
    public static void Play(float seconds, Action eachFrame = null)
    {
        // Stops as soon as ShowScore is loaded, so a long limit such as Play(60) only bounds the
        // wait. Play(3.5f) is at most about 210 frames.
        for (float t = 0; t < seconds && Host.sceneName != "ShowScore"; t += 1f / 60f) { eachFrame?.Invoke(); Host.Frame(); }
    }

    /// <summary>The score stored for the event and the scene that followed.</summary>
    public static void AssertScored(int race, float score)
    {
        // The score is compared to 4 decimals, and currentRace must have advanced by one.
        Assert.Equal("ShowScore", Host.sceneName);
        Assert.Equal(score, Globals.levelScores[race], 4);
        Assert.Equal(race + 1, Globals.currentRace);
    }
}

public class TennisTests : EventTest
{
    GameObject you, croc, ball;
    Text info, score;
    /// <summary>
    /// Whether the ball was inside your racket box (0) or the croc's (1) on the previous frame. A
    /// trigger message is sent only on the frame the ball enters.
    /// </summary>
    bool[] inPaddle = new bool[2];

    public TennisTests() : base(4)
    {
        Host.Build(() =>
        {
            var court = Make("court");
            ball = Make("ball", court, typeof(Rigidbody), typeof(ball));
            Add<SphereCollider>(ball, c => c.radius = 0.1f);
            var players = new GameObject[6];
            // You stand at (0, 1, -6), and the others far off at x = 8 + index. Your racket box is
            // 2 wide, 0.8 in front.
            for (int i = 0; i < 6; i++) players[i] = Racket(Animal("Fighter " + i, new Vector3(i == Globals.HIPPO ? 0 : 8 + i, 1, -6), "standing_with_racket", "running", "hitting_ball", "backhand", "serving", "rocking"), new Vector3(2, 2, 0.6f), Vector3.forward * 0.8f);
            you = players[Globals.HIPPO];
            // The croc, turned to 270 degrees, holds a narrow, deep box 0.8 to its left, on the
            // far side at z = 5.
            croc = Racket(Animal("croc", new Vector3(-2, 1, 5), "standing_with_racket", "running", "hitting_ball", "backhand", "serving"), new Vector3(0.6f, 2, 1.5f), Vector3.left * 0.8f);
            croc.transform.eulerAngles = new Vector3(0, 270, 0);
            var go = Make("Tennis", null, typeof(AudioSource), typeof(AudioSource));
            Add<Tennis>(go, t =>
            {
                t.players = players; t.croc = croc; t.ball = ball; t.hitball = new AudioClip("hit", 0.2f); t.beep = new AudioClip("beep", 0.2f);
                t.shadows = Enumerable.Range(0, 6).Select(i => Make("shadow")).ToArray();
                t.icons = Enumerable.Range(0, 6).Select(i => new Material { name = "icon" + i }).ToArray();
                t.yourIcon = Make("icon", null, typeof(Image)).GetComponent<Image>();
                t.infoText = info = Label("info"); t.scoreText = score = Label("score");
                t.net1 = Make("net1", null, typeof(MeshRenderer)); t.net2 = Make("net2", null, typeof(MeshRenderer));
                t.pole1 = Make("pole1"); t.pole1.transform.position = new Vector3(5, 0, 0);
                t.pole2 = Make("pole2"); t.pole2.transform.position = new Vector3(-5, 0, 0);
            });
        });
    }

    /// <summary>The hand bone that holds the ball and the racket, a trigger box in front.</summary>
    static GameObject Racket(GameObject animal, Vector3 size, Vector3 offset)
    {
        Make("Bone_004", animal);
        var paddle = Make("racket", animal, typeof(HitPaddle));
        paddle.transform.localPosition = offset;
        Add<BoxCollider>(paddle, b => { b.size = size; b.isTrigger = true; });
        return animal;
    }

    Rigidbody Body { get { return ball.GetComponent<Rigidbody>(); } }

    /// <summary>What the engine's physics raises: the ball bounces off the ground, and enters a racket's trigger.</summary>
    void Contacts()
    {
        // A falling ball below y = 0.1 bounces with 0.7 of its vertical speed: -5 becomes 3.5. The
        // collision message lets the event count the bounce.
        if (!Body.isKinematic && ball.transform.position.y < 0.1f && Body.velocity.y < 0)
        {
            Body.velocity = new Vector3(Body.velocity.x, -0.7f * Body.velocity.y, Body.velocity.z);
            ball.SendMessage("OnCollisionEnter", new Collision());
        }
        GameObject[] who = { you, croc };
        for (int i = 0; i < 2; i++)
        {
            var box = who[i].GetComponentInChildren<BoxCollider>();
            // The ball's position is taken into the box's local space and compared to half its
            // size on each axis, which stands in for the trigger overlap.
            Vector3 p = box.transform.InverseTransformPoint(ball.transform.position);
            bool inside = Math.Abs(p.x) < box.size.x / 2 && Math.Abs(p.y) < box.size.y / 2 && Math.Abs(p.z) < box.size.z / 2;
            if (inside && !inPaddle[i]) box.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
            inPaddle[i] = inside;
        }
    }

    void Frames(float seconds) { Play(seconds, Contacts); }

    /// <summary>Walks sideways to x, the stick held toward it.</summary>
    void WalkTo(float x)
    {
        // At most 120 frames, or 2 s. The stick is full left or right until the player is within
        // 0.15 of x.
        for (int i = 0; i < 120 && Math.Abs(you.transform.position.x - x) > 0.15f; i++) { Input.SetAxis("Horizontal", Math.Sign(x - you.transform.position.x)); Frames(1f / 60f); }
        Input.SetAxis("Horizontal", 0);
    }

    /// <summary>
    /// A serve is: walk into place, one Jump tap, and 3 s for the rally to play out.
    /// </summary>
    void Serve(float fromX) { WalkTo(fromX); TapButton("Jump"); Frames(3f); }

    [Fact]
    public void AcesFromTheRightCornerAndMissedServesEndFiveFour()
    {
        // The first 2 s hand you the serve.
        Frames(2f);
        Assert.Equal("Your Serve", info.text);
        for (int point = 0; point < 4; point++)
        {
            Serve(4.8f);                 // an ace: the croc can't reach it, it bounces twice on its side
            WalkTo(-4.5f); Frames(3f);   // the croc's serve passes you by and bounces twice on your side
        }
        Assert.Equal("4 - 4", score.text);
        Serve(4.8f);
        Assert.Equal("You win!", info.text);
        // After "You win!" the event needs up to 3.5 s to store 0.6 and load ShowScore.
        Frames(3.5f);
        AssertScored(4, 0.6f);
    }

    [Fact]
    public void AWideServeIsOutAndEachRacketHitsOnlyTowardTheOtherSide()
    {
        // Here the ball is touched before any serve.
        Frames(2f);
        var racket = you.GetComponentInChildren<HitPaddle>().gameObject;
        racket.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        Assert.Equal(Vector3.zero, Body.velocity);      // no rally yet: a touch does nothing
        WalkTo(-4f); TapButton("Jump"); Frames(0.8f);
        Assert.Equal("Out! My Serve", info.text);       // wide of the croc's half...
        Assert.Equal("0 - 0", score.text);
        Frames(0.8f);
        Assert.Equal("0 - 1", score.text);              // ...its point on the next bounce
        WalkTo(1.15f);                                  // in the way of the croc's serve
        // Waits up to 300 frames for the croc's serve to be struck and the ball to move toward the
        // croc's side (z above 0).
        for (int i = 0; i < 300 && (Body.isKinematic || Body.velocity.z <= 0); i++) Frames(1f / 60f);
        Assert.Equal(10f, Body.velocity.z, 3);          // returned
        Frames(0.05f);
        Vector3 v = Body.velocity;
        racket.SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
        Assert.Equal(v, Body.velocity);                 // a second touch on the way out is refused
    }
}

public class TrampoliningTests : EventTest
{
    GameObject you, sign1, sign2, stars;
    AudioSource pings;
    /// <summary>
    /// The move names. The signs show one of them as their second material, and Asked matches it by
    /// name prefix.
    /// </summary>
    Material[] moves = { new Material { name = "flip" }, new Material { name = "spin" }, new Material { name = "twist" } };
    Text score, jumpText;

    public TrampoliningTests() : base(5)
    {
        Host.Build(() =>
        {
            MakeCamera("Main Camera", true, false);
            var players = new GameObject[6];
            // Only your hippo has the jumping clip. The others hold the trampoline in a row at z =
            // 3.
            for (int i = 0; i < 6; i++) players[i] = Animal("Fighter " + i, new Vector3(i * 2 - 5, 0, 3), i == Globals.HIPPO ? "jumping" : "holding_trampoline");
            you = players[Globals.HIPPO];
            // You start at y = 2.6, just above the 2.5 line that Bounce counts crossings of.
            you.transform.position = new Vector3(0, 2.6f, 0);
            you.transform.eulerAngles = new Vector3(0, 180, 0);
            (stars = Make("stars", you)).SetActive(false);
            sign1 = Sign("sign1"); sign2 = Sign("sign2");
            var go = Make("Trampolining", null, typeof(AudioSource), typeof(AudioSource));
            // The second AudioSource is the one whose pings count the moves lit on the signs.
            pings = go.GetComponents<AudioSource>()[1];
            Add<Trampolining>(go, t =>
            {
                t.players = players; t.turn_mat = moves; t.sign1 = sign1; t.sign2 = sign2;
                t.sky = Make("sky", null, typeof(MeshRenderer));
                t.trampoline = Make("trampoline", null, typeof(SkinnedMeshRenderer));
                t.scoreText = score = Label("score"); t.jumpText = jumpText = Label("jumps");
                t.boing = new AudioClip("boing", 0.5f); t.ping = new AudioClip("ping", 0.2f);
            });
        });
    }

    GameObject Sign(string name)
    {
        var go = Make(name, null, typeof(MeshRenderer));
        go.GetComponent<Renderer>().sharedMaterials = new[] { new Material(), moves[0] };
        return go;
    }

    /// <summary>The move sign 1 asks for: 0 flip (forward stick), 1 spin (sideways), 2 twist (third axis).</summary>
    int Asked() { return Array.FindIndex(moves, m => sign1.GetComponent<Renderer>().sharedMaterials[1].name.StartsWith(m.name)); }

    /// <summary>
    /// lastY starts above 2.5, so the first frame can't count as an upward crossing. done counts
    /// crossings over all calls of Bounce.
    /// </summary>
    float lastY = 10;
    int done;

    /// <summary>
    /// Bounces, each time holding the stick for the asked move the given number of fixed steps on the
    /// way up (35 steps a turn), until the event ends or the bounces are done.
    /// </summary>
    void Bounce(int bounces, Func<int, int> steps)
    {
        string[] axes = { "Vertical", "Horizontal", "Axis3" };
        int hold = 0, axis = 0;
        // bounces becomes a total over all calls. Bounce(3) from done = 0 holds the stick on
        // crossings 1 to 3 and returns at the 4th, leaving done at 4.
        bounces += done;
        for (int i = 0; i < 10000 && Host.sceneName != "ShowScore"; i++)
        {
            float y = you.transform.position.y;
            // Each upward pass through y = 2.5 starts a new bounce. It reads the asked move and
            // the steps to hold for this bounce number.
            if (lastY < 2.5f && y >= 2.5f)
            {
                if (done++ == bounces) return;
                axis = Asked(); hold = steps(done);
            }
            lastY = y;
            // hold-- > 0 holds the axis for exactly hold frames. With steps of 35 * (n - 1),
            // bounce 1 holds nothing, bounce 2 one turn and bounce 3 two.
            Input.SetAxis(axes[axis], hold-- > 0 ? 1 : 0);
            Host.Frame(0.02f);
        }
    }

    [Fact]
    public void TwoOfTheAskedMovesEveryBounceScoreFifteenAJump()
    {
        // Two turns every bounce until the event ends. The expected score is 33 * 15 / (15 * 35),
        // which is 33/35, about 0.943.
        Bounce(99, n => 70);
        AssertScored(5, 33 * 15 / (15f * 35));
    }

    [Fact]
    public void EachAskedMoveLightsASignAndPaysOnTheLandingAHeadFirstLandingSeesStars()
    {
        Bounce(3, n => 35 * (n - 1));   // no move, one flip, two flips
        Assert.Equal("25", score.text);  // 0 + 10 + 15
        Assert.Equal(3, pings.played.Count);
        Assert.Equal("Jumps 4", jumpText.text);
        // Bounce 4 started with the fourth crossing, so the sign now shows the move for that
        // bounce.
        Assert.Equal(1, Asked());        // after three proper jumps the signs ask for a spin
        // The next call's bounce number is 5, and 17 steps is about half a turn.
        Bounce(1, n => 17);              // half a spin: lands on its head
        Assert.True(stars.activeSelf);
        Assert.Equal("25", score.text);
    }
}

public class PoleVaultTests : EventTest
{
    GameObject you, bar, mat;
    Text stars, center, rounds;

    public PoleVaultTests() : base(6)
    {
        Host.Build(() =>
        {
            var players = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // Fighters stand in a line along -x (x = -11 - 3 * index), turned to face +x. Only
                // the hippo has the run and vault clips.
                players[i] = Animal("Fighter " + i, new Vector3(-11 - 3 * i, 0.74f, 3.2f + i), i == Globals.HIPPO ? new[] { "running_with_pole", "running", "hands_up" } : new[] { "rocking" });
                players[i].transform.eulerAngles = new Vector3(0, 90, 0);
                players[i].AddComponent<BoxCollider>();
                var stick = Make("pole stick", players[i]);
                stick.transform.localPosition = Vector3.up;
                Make("pole vault", stick, typeof(SkinnedMeshRenderer));
                // The pole's straight tip is 5 up the stick and its bent tip 3 up. Run watches the
                // straight one.
                Make("end", stick).transform.localPosition = new Vector3(0, 5, 0);
                Make("bent end", stick).transform.localPosition = new Vector3(0, 3, 0);
            }
            you = players[Globals.HIPPO];
            bar = Make("cross beam", null, typeof(Rigidbody));
            // The bar rests at 3.37 over x = 23. The holders at heights 3, 3.5 and 4 set where it
            // is put back for later rounds.
            bar.transform.position = new Vector3(23, 3.37f, 3.2f);
            bar.GetComponent<Rigidbody>().useGravity = false;   // resting on its holders
            mat = Make("mat", null, typeof(BoxCollider), typeof(MatCollider));
            var cam = MakeCamera("Main Camera", true, false);
            Add<PoleFollow>(cam.gameObject, f => f.owner = players[0]);
            var fade = Make("fade", null, typeof(FadeToBlack)).GetComponent<FadeToBlack>();
            fade.quad = Make("quad", fade.gameObject, typeof(MeshRenderer));
            Add<PoleVault>(Make("PoleVault", null, typeof(AudioSource), typeof(AudioSource)), p =>
            {
                p.players = players; p.crossBeam = bar; p.maincamera = cam; p.fadeToBlack = fade;
                p.rightPoleHolder = new[] { 3f, 3.5f, 4f }.Select(y => { var h = Make("holder"); h.transform.position = new Vector3(23, y, 5); return h; }).ToArray();
                p.stars = stars = Label("stars"); p.centerText = center = Label("center"); p.roundsText = rounds = Label("rounds");
                p.faultSound = new AudioClip("fault", 1); p.ping = new AudioClip("ping", 0.2f); p.footstep = new AudioClip("step", 0.1f);
            });
        });
    }

    GameObject tip;
    /// <summary>
    /// The "end" child is looked up once and then reused.
    /// </summary>
    GameObject Tip { get { return tip ?? (tip = Globals.GetChild(you, "end")); } }

    /// <summary>
    /// One run: the pole levelled, then carried to the mark and lowered into the box (no mark: never
    /// lowered), then on to the end of the track and the fade to the next round.
    /// </summary>
    void Run(float mark)
    {
        // First the pole is lowered until its tip is within 1 unit of your height, at most 500
        // frames.
        Input.SetAxis("Vertical", -1);
        for (int i = 0; i < 500 && Tip.transform.position.y > you.transform.position.y + 1; i++) Host.Frame(0.02f);
        Input.SetAxis("Vertical", 0);
        // Then the run goes on to the mark. With float.MaxValue the loop ends only at its
        // 1000-frame limit.
        for (int i = 0; i < 1000 && you.transform.position.x < mark; i++) Host.Frame(0.02f);
        // Two seconds of Vertical -1 at the mark plant the pole.
        Input.SetAxis("Vertical", -1);
        Host.Run(2f, 0.02f);
        Input.SetAxis("Vertical", 0);
        // The run is carried on to x = 60, and then 2.5 s cover the fade to the next round.
        for (int i = 0; i < 3000 && you.transform.position.x < 60; i++) Host.Frame(0.02f);
        Host.Run(2.5f, 0.02f);
    }

    [Fact]
    public void TwoClearedBarsOfThreeScoreTwoThirds()
    {
        // Two runs planted at x = 10 and a third without a mark must give two stars and store 2/3.
        Run(10); Run(10); Run(float.MaxValue);
        Assert.Equal("★ ★     ", stars.text);
        AssertScored(6, 2 / 3f);
    }

    [Fact]
    public void AKnockedBarFailsTheRoundTheNextBarIsHigherAndOnlyAFighterBouncesOnTheMat()
    {
        // One frame first, so the scene has started before the bar is moved.
        Host.Frame(0.02f);
        bar.transform.position = new Vector3(24, 0.2f, 3);                  // knocked off its holders
        bar.GetComponent<Rigidbody>().velocity = new Vector3(1, 0, 0);
        Run(10);
        Assert.Equal(new string(' ', 12), stars.text);
        Assert.Equal("2/3", rounds.text);
        // The failed round puts the bar back at rest on the second holder's height, 3.867, with no
        // velocity.
        Assert.Equal(3.867f, bar.transform.position.y, 3);                   // back up, on the second holder
        Assert.Equal(Vector3.zero, bar.GetComponent<Rigidbody>().velocity);
        // A collision with something that is not a fighter must leave you standing at 0.74.
        mat.SendMessage("OnCollisionEnter", new Collision(mat.GetComponent<Collider>()));
        Host.Run(0.2f, 0.02f);
        Assert.Equal(0.74f, you.transform.position.y, 3);
        // Your collider bounces you above y = 1. After you leave the mat, 3 s bring you back down
        // to 0.74.
        mat.SendMessage("OnCollisionEnter", new Collision(you.GetComponent<Collider>()));
        Host.Run(0.2f, 0.02f);
        Assert.True(you.transform.position.y > 1);
        mat.SendMessage("OnCollisionExit", new Collision(you.GetComponent<Collider>()));
        Host.Run(3f, 0.02f);
        Assert.Equal(0.74f, you.transform.position.y, 3);
    }
}

public class GymnasticsTests : EventTest
{
    GameObject you, croc, path;
    GameObject[] corners;
    Text cards;

    public GymnasticsTests() : base(7)
    {
        Host.Build(() =>
        {
            var players = new GameObject[6];
            // The fighters start in a row at z = -12. The croc starts 3 further back at z = -15.
            for (int i = 0; i < 6; i++) players[i] = Animal("Fighter " + i, new Vector3(i, 0.74f, -12), "running", "standing_gymnastics", "running_with_sticks", "driving");
            you = players[Globals.HIPPO];
            croc = Make("king croc", null, typeof(Animation));
            croc.transform.position = new Vector3(0, 0, -15);
            foreach (string c in new[] { "running", "pushing" }) croc.GetComponent<Animation>().AddState(c, 1);
            Add<Gymnastics>(Make("Gymnastics", null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)), g =>
            {
                g.players = players; g.kingCroc = croc; g.pathHolder = path = Make("path");
                g.corners = corners = Enumerable.Range(0, 4).Select(i => Make("corner", null, typeof(MeshRenderer))).ToArray();
                // Corners 0 to 3 are at (-10, -10), (-10, 10), (10, -10) and (10, 10), so the mat
                // spans 10 each way from the centre.
                for (int i = 0; i < 4; i++) corners[i].transform.position = new Vector3(i < 2 ? -10 : 10, 0, i % 2 == 0 ? -10 : 10);
                g.dot = Host.Prefab(Make("dot"));
                g.flagObject = Host.Prefab(Make("flag", null, typeof(MeshRenderer)));
                g.Xs = cards = Label("Xs");
                g.ping = new AudioClip("ping", 0.2f); g.redCardSound = new AudioClip("red card", 0.5f);
                g.footstep = new AudioClip("step", 0.1f); g.crocKillSound = new AudioClip("kill", 1);
            });
        });
    }

    /// <summary>
    /// The current flag is the last child added under the path holder.
    /// </summary>
    GameObject Flag { get { return path.transform.Cast<Transform>().Last().gameObject; } }

    /// <summary>Runs toward a point, swerving away from the croc when it is near, until done (or the time is up).</summary>
    void RunTo(Func<Vector3> target, Func<bool> done, float seconds = 5)
    {
        for (float t = 0; t < seconds && !done() && Host.sceneName != "ShowScore"; t += 0.02f)
        {
            // Both vectors are flattened to the ground. Within 4 units of the croc, 1.5 times the
            // direction away from it is added to the unit direction to the target.
            Vector3 d = target() - you.transform.position, c = you.transform.position - croc.transform.position;
            d.y = c.y = 0;
            d = d.normalized + (c.magnitude < 4 ? c.normalized * 1.5f : Vector3.zero);
            Input.SetAxis("Horizontal", d.x); Input.SetAxis("Vertical", d.z);
            Host.Frame(0.02f);
        }
        Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// Unity's comparison reports a destroyed object as false, so reaching the flag ends once the
    /// event has removed it.
    /// </summary>
    void ReachFlag() { GameObject flag = Flag; RunTo(() => flag.transform.position, () => !flag); }
    /// <summary>
    /// Off the mat means more than 10 from the centre in x or z, matching the corner positions.
    /// </summary>
    bool OffMat() { Vector3 p = you.transform.position; return Math.Abs(p.x) > 10 || Math.Abs(p.z) > 10; }

    /// <summary>Steps off the mat and back, heading away from the flag so as not to reach it.</summary>
    void StepOff()
    {
        // away is fixed when the call starts, so the run back follows the same line in reverse.
        Vector3 away = you.transform.position - Flag.transform.position;
        away.y = 0;
        RunTo(() => you.transform.position + away, OffMat);
        RunTo(() => you.transform.position - away, () => !OffMat());
    }

    [Fact]
    public void FourFlagsThenThreeStepsOffTheMatScoreTanhOfAFifth()
    {
        Host.Frame(0.02f);
        for (int i = 0; i < 4; i++) ReachFlag();
        for (int i = 0; i < 3; i++) StepOff();
        // Three steps off give three cards. Four flags and three cards store tanh(4 / 20), about
        // 0.197.
        Assert.Equal(" X X X", cards.text);
        Play(3.5f);
        AssertScored(7, (float)Math.Tanh(4 / 20.0));
    }

    [Fact]
    public void TheFirstFlagHasNoClockALateFlagIsARedCardAndTheCrocEndsIt()
    {
        // With the croc 30 back, it doesn't reach you during the flag runs.
        croc.transform.position = new Vector3(0, 0, -30);   // far off: it comes only at the end
        // Waiting 3.5 s before the first flag costs nothing.
        Host.Run(3.5f, 0.02f);
        ReachFlag();
        Assert.Equal("", cards.text);
        // The same wait before the second flag turns it red, and reaching it gives one card.
        Host.Run(3.5f, 0.02f);
        Assert.Equal(Color.red, Flag.GetComponent<Renderer>().material.color);
        ReachFlag();
        Assert.Equal(" X", cards.text);
        Play(60);                        // standing still: the croc gets you
        // One flag counted stores tanh(1 / 20), about 0.05.
        AssertScored(7, (float)Math.Tanh(1 / 20.0));
    }

    [Fact]
    public void WithoutTheStickClipTheRunningClipTimesTheFootsteps()
    {
        // The original driver is renamed, so a new "driver" child without the stick clips is the
        // one the event finds.
        Globals.GetChild(you, "driver").name = "stick driver";
        var anims = Make("driver", you, typeof(Animation)).GetComponent<Animation>();
        foreach (string c in new[] { "running", "standing_gymnastics", "driving" }) anims.AddState(c, 1);
        croc.transform.position = new Vector3(0, 0, -30);
        RunTo(() => new Vector3(8, 0, 8), () => false, 2);
        // Footsteps are played on the third AudioSource.
        Assert.Contains("step", UnityEngine.Object.FindObjectOfType<Gymnastics>().GetComponents<AudioSource>()[2].played);
    }

    /// <summary>
    /// A corner counts as visited within 2.5 units. One more frame lets the event react before the
    /// next check.
    /// </summary>
    void Visit(GameObject c) { RunTo(() => c.transform.position, () => Vector3.Distance(you.transform.position, c.transform.position) < 2.5f); Host.Frame(0.02f); }
    /// <summary>
    /// Single fails the test unless exactly one corner is yellow.
    /// </summary>
    GameObject Lit() { return corners.Single(c => c.GetComponent<Renderer>().material.color.Equals(Color.yellow)); }

    [Fact]
    public void TheLitCornersVisitedInTheirOrderLightANewSequence()
    {
        croc.transform.position = new Vector3(0, 0, -30);
        var shown = new System.Collections.Generic.List<GameObject>();
        // 60 frames, or 1.2 s, record each newly lit corner in the order shown.
        for (int i = 0; i < 60; i++) { Host.Frame(0.02f); if (shown.LastOrDefault() != Lit()) shown.Add(Lit()); }
        Assert.Equal(3, shown.Count);                    // three corners lit one after another, the last stays lit
        Visit(shown[1]);                                 // out of turn: nothing happens
        Assert.Same(shown[2], Lit());
        foreach (GameObject c in shown) Visit(c);
        Assert.NotSame(shown[2], Lit());                 // a new sequence starts on another corner
    }
}

public class LeavingAnEventTests
{
    [Theory]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    public void EscapeGoesBackToTheRestartScreenWithNoScore(int race)
    {
        // race 4 to 7 picks the matching event. The constructor alone builds its scene, and
        // nothing else of the test class is run.
        Func<EventTest>[] events = { () => new TennisTests(), () => new TrampoliningTests(), () => new PoleVaultTests(), () => new GymnasticsTests() };
        events[race - 4]();
        // Set after the constructor, which had set "ChooseRace", so Escape must go to whatever the
        // screen is at that moment.
        Globals.restartScreen = "ChooseType";
        Host.Run(0.5f, 0.02f);
        SceneTest.Tap(KeyCode.Escape);
        Assert.Equal("ChooseType", Host.sceneName);
        // Leaving keeps the race number as it was and stores no score for it.
        Assert.Equal(race, Globals.currentRace);
        Assert.Equal(0f, Globals.levelScores[race]);
    }
}
