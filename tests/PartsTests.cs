using System;
using System.Linq;
using SolreDex.FighterAnimals.Hardware;
using UnityEngine;
using Xunit;

/// <summary>Scene parts: props that animate by time, cameras and followers, paths, and the editor's helpers.</summary>
public class PartsTests : SceneTest
{
    const float Dt = 1f / 32f; // exact in binary, so times add up exactly

    static T Put<T>(string name, Vector3 position = default, GameObject parent = null) where T : Component
    {
        var go = Make(name, parent);
        go.transform.localPosition = position;
        return go.AddComponent<T>();
    }
    static Material Mat(Component c) { return c.GetComponent<Renderer>().sharedMaterial; }
    static void Near(Quaternion expected, Transform t) { Assert.True(Quaternion.Angle(expected, t.rotation) < 0.05f, t.name + " " + t.eulerAngles); }
    static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) { Assert.True((expected - actual).magnitude < within, expected + " != " + actual); }

    [Fact]
    public void PropsMoveTurnAndGrowByTheTime()
    {
        Wobble wobble = null; throb pulse = null; rock rocker = null; swing swinger = null; RotateMe spin = null;
        moveacross mover = null; porcupine hedgehog = null; Grow grow = null; Croc croc = null;
        Host.Build(() =>
        {
            wobble = Put<Wobble>("wobble");
            pulse = Put<throb>("throb"); pulse.speed = 1; pulse.amount = 0.5f; pulse.transform.localScale = Vector3.one * 2;
            rocker = Put<rock>("rock"); rocker.speed = 2; rocker.angle = 20; rocker.axis = Vector3.forward;
            swinger = Put<swing>("swing");
            spin = Put<RotateMe>("spin");
            mover = Put<moveacross>("mover"); mover.speed = 4; mover.end = new Vector3(2, 0, 0);
            hedgehog = Put<porcupine>("porcupine");
            grow = Put<Grow>("grow");
            croc = Put<Croc>("croc");
            Make("driver", croc.gameObject, typeof(Animation)).GetComponent<Animation>().AddState("running", 1);
        });
        Host.Run(0.5f, Dt);
        croc.StartRunning();
        Host.Run(0.25f, Dt);
        const float T = 0.75f;
        Near(Quaternion.Euler(10, Mathf.Cos(T * 5) * 30, 0), wobble.transform);
        Assert.Equal(2 * (1 + 0.5f * Mathf.Pow(Mathf.Sin(T * Mathf.PI), 2)), pulse.transform.localScale.x, 4);
        Near(Quaternion.Euler(0, 0, Mathf.Sin(T * 2) * 20), rocker.transform);
        Near(Quaternion.Euler(0, 0, Mathf.Sin(T) * 30), swinger.transform);
        Near(Quaternion.AngleAxis(T * Mathf.Rad2Deg, Vector3.up), spin.transform);
        // 0.125 a frame: at 2 it stands on the end, past it (frame 17) it starts again; 7 frames on.
        Near(new Vector3(0.875f, 0, 0), mover.transform.position);
        // 37 fixed steps of 0.2 up the run: none overshoots 8.27 yet.
        Assert.Equal(7.4f, hedgehog.transform.position.z, 3);
        Host.Run(0.25f, Dt);
        // 50 steps: it turned at 8.27 on step 42 and came back 8 steps.
        Assert.Equal(8.27f - 1.6f, hedgehog.transform.position.z, 3);
        // r^(5/3) grows by 5/3 a second; the object rises by half its scale and drifts left.
        Vector3 g = grow.transform.position;
        Assert.InRange(grow.transform.localScale.y, Mathf.Pow(1 + 5f / 3f, 0.6f), Mathf.Pow(1 + 5f / 3f, 0.6f) + 0.01f);
        Assert.Equal(-(2 * g.y - 1) * 0.7f, g.x, 4);
        Assert.Equal(-10f * 0.5f, croc.transform.position.x, 3);
        var running = croc.transform.Find("driver").GetComponent<Animation>()["running"];
        Assert.True(running.enabled && running.speed == 4 && running.wrapMode == WrapMode.Loop);
    }

    [Fact]
    public void TreesBendWhileTheBallRollsThroughThem()
    {
        var ball = Put<ballHitTree>("ball"); ball.creak = new AudioClip("creak", 1);
        var sound = ball.gameObject.AddComponent<AudioSource>();
        var tree = Put<TreeBend>("tree").gameObject.AddComponent<BoxCollider>();
        Host.Frame(Dt);
        ball.SendMessage("OnTriggerEnter", tree);
        Host.Run(0.125f, Dt);
        Near(Quaternion.Euler(-15, 0, 0), tree.transform);
        Host.Run(0.5f, Dt);
        Near(Quaternion.Euler(-30, 0, 0), tree.transform);
        Assert.Equal(new[] { "creak" }, sound.played);
        ball.SendMessage("OnTriggerExit", tree);
        Host.Run(0.25f, Dt);
        Near(Quaternion.identity, tree.transform);
    }

    [Fact]
    public void ColoursTexturesAndLightsChangeByTheTime()
    {
        ColorCycle cycle = null; RollTexture roll = null; ShiftTexture shift = null; translateuv uv = null;
        RandomColors random = null; OnOffControl blink = null; SetMaterialColor paint = null;
        Host.Build(() =>
        {
            cycle = Put<ColorCycle>("cycle"); cycle.speed = 2; cycle.alpha = 0.5f;
            roll = Put<RollTexture>("roll");
            shift = Put<ShiftTexture>("shift"); shift.direction = new Vector2(1, 0); shift.speed = 0.5f;
            uv = Put<translateuv>("uv"); uv.acceleration = 1;
            random = Put<RandomColors>("random", new Vector3(4, 4, 0));
            blink = Put<OnOffControl>("blink"); blink.startOffset = 0.25f; blink.offsets = new[] { 0.5f, 0.25f };
            blink.gameObject.AddComponent<Light>();
            paint = Put<SetMaterialColor>("paint"); paint.color = Color.magenta;
            foreach (var c in new Component[] { cycle, roll, shift, uv, random, paint }) c.gameObject.AddComponent<MeshRenderer>();
        });
        var palette = new[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta };
        Host.Frame(Dt);
        Assert.Contains(Mat(random).color, palette);
        Assert.Equal(Color.magenta, Mat(paint).color);
        Host.Run(0.875f - Dt, Dt);
        Assert.False(blink.GetComponent<Light>().enabled); // off once 0.25 + 0.5 s have passed
        Host.Run(0.125f, Dt);
        const float T = 1f;
        float cos = Mathf.Cos(T * 2), sin = Mathf.Sin(T * 2);
        Color c0 = Mat(cycle).color;
        Assert.Equal((1 + 2 * cos) / 3, c0.r, 4);
        Assert.Equal((1 - cos - Mathf.Sqrt(3) * sin) / 3, c0.g, 4);
        Assert.Equal((1 - cos + Mathf.Sqrt(3) * sin) / 3, c0.b, 4);
        Assert.Equal(1f, c0.r + c0.g + c0.b, 4);
        Assert.Equal(0.5f, c0.a);
        Assert.Equal(new Vector2(0, -0f), Mat(roll).mainTextureOffset); // two whole turns a second
        Assert.Equal(new Vector2(0.5f, 0), Mat(shift).mainTextureOffset);
        Assert.InRange(Mat(uv).GetTextureOffset("_MainTex").x, MathF.Exp(T) - 1, MathF.Exp(T) - 1 + 0.02f);
        Host.Run(0.125f, Dt);
        Assert.True(blink.GetComponent<Light>().enabled); // on again 0.25 s later
        Assert.Equal(new Vector2(0, -0.25f), Mat(roll).mainTextureOffset);
    }

    [Fact]
    public void ClipsLoopPlayAndSnapOnTime()
    {
        Animation looped = null, waved = null, unknown = null, lying = null, bubble = null;
        AudioSource snap = null;
        Host.Build(() =>
        {
            looped = Put<LoopAnimation>("loop").gameObject.AddComponent<Animation>();
            looped.clip = looped.AddState("idle", 0.5f).clip;
            var set = Put<SetAnimation>("wave"); set.animName = "wave"; set.speed = 2; set.loop = true;
            waved = set.gameObject.AddComponent<Animation>(); waved.AddState("wave", 0.5f);
            var none = Put<SetAnimation>("none"); none.animName = "absent";
            unknown = none.gameObject.AddComponent<Animation>(); unknown.AddState("wave", 0.5f);
            lying = Put<SnappingCroc>("croc").gameObject.AddComponent<Animation>();
            var state = lying.AddState("lying", 1); state.wrapMode = WrapMode.Loop;
            lying.clip = state.clip;
            snap = lying.gameObject.AddComponent<AudioSource>(); snap.playOnAwake = false; snap.clip = new AudioClip("snap", 0.2f);
            bubble = Put<Bubble>("bubble").gameObject.AddComponent<Animation>();
            bubble.AddState("Bubble expand", 0.5f); bubble.AddState("idle", 1).wrapMode = WrapMode.Loop;
        });
        bubble.Play("idle");
        Host.Run(1.25f, Dt);
        Assert.True(looped.IsPlaying("idle"));
        Assert.True(waved.IsPlaying("wave"));
        Assert.Equal(2.5f, waved["wave"].time, 3);
        Assert.False(unknown.isPlaying);
        Host.Run(1.25f, Dt);
        Assert.Equal(new[] { "snap", "snap", "snap" }, snap.played); // once a loop, at 0.01 of it
        bubble.GetComponent<Bubble>().Expand(2);
        Host.Run(0.25f, Dt);
        Assert.False(bubble.IsPlaying("idle"));
        Assert.Equal(0.25f, bubble["Bubble expand"].normalizedTime, 3);
    }

    [Fact]
    public void SpriteSheetShowsItsFramesAndPropsGoWhenDone()
    {
        SpriteSheet sheet = null, once = null; Rocket rocket = null; DeleteMe deleteMe = null;
        Snowball ball = null; GameObject hurdles = null;
        Skiing.instance = null;
        Host.Build(() =>
        {
            sheet = Put<SpriteSheet>("sheet"); sheet.framesPerSecond = 10;
            once = Put<SpriteSheet>("once"); once.framesPerSecond = 10; once.destroyWhenDone = true;
            foreach (var s in new[] { sheet, once }) s.gameObject.AddComponent<MeshRenderer>();
            rocket = Put<Rocket>("rocket");
            deleteMe = Put<DeleteMe>("deleteMe");
            ball = Put<Snowball>("snowball");
            Make("captured", ball.gameObject);
            hurdles = Put<MultiJump>("hurdles").gameObject;
            for (int i = 0; i < 6; i++) Make("hurdle (" + i + ")", hurdles);
        });
        var skier = Make("skiing"); skier.SetActive(false);
        Skiing.instance = skier.AddComponent<Skiing>();
        Host.Run(0.75f, Dt);
        // Frame 7 of a 5 by 5 sheet: column 2, row 1.
        Near(new Vector3(0.4f, 0.6f), Mat(sheet).mainTextureOffset);
        Near(new Vector3(0.2f, 0.2f), Mat(sheet).mainTextureScale);
        Host.Frame(Dt);
        Near(new Vector3(0.2f, 0.2f), Mat(sheet).mainTextureScale);
        Assert.Equal(new[] { 1f, 2, 2, 2, 2, 3 }, hurdles.transform.Cast<Transform>().Select(h => h.localScale.y).OrderBy(y => y));
        deleteMe.SendMessage("DestroyMe");
        Host.Frame(Dt);
        Assert.True(deleteMe == null);
        var trees = Enumerable.Range(0, 10).Select(i => Make("tree").AddComponent<BoxCollider>()).ToList();
        foreach (var t in trees) ball.SendMessage("OnTriggerEnter", t);
        var elephant = Make("Fighter 4 Elephant").AddComponent<BoxCollider>();
        ball.SendMessage("OnTriggerEnter", elephant);
        Transform captured = ball.transform.Find("captured");
        Assert.Equal(9, trees.Count(t => t.transform.parent == captured)); // only the first nine
        Assert.Same(captured, elephant.transform.parent);
        Assert.True(Skiing.instance.inSnowball);
        Host.Run(2.25f - 0.75f - Dt, Dt);
        Assert.True(rocket != null);
        Assert.True(once != null);
        Host.Run(0.75f, Dt);
        Assert.True(rocket == null); // three seconds
        Assert.True(once == null);   // its 25 frames played once
        Assert.True(sheet != null);
        Near(new Vector3(0, 0.6f), Mat(sheet).mainTextureOffset); // frame 30 is 5 of the next turn
        // 0.25 a second over 151 fixed steps; the captured keep their world size.
        Assert.Equal(1 + 151 * 0.005f, ball.transform.localScale.x, 3);
        Assert.Equal(1f, captured.lossyScale.x, 2);
    }

    [Fact]
    public void FollowersKeepTheirPlaceByTheirOwner()
    {
        GameObject owner = Make("owner"), other = Make("other");
        other.transform.position = new Vector3(10, 0, 0);
        Follow follow = null; FollowAll all = null; PoleFollow pole = null; DiveFollow dive = null; SkiCameraFollow ski = null;
        Host.Build(() =>
        {
            var at = new Vector3(0, 5, -10);
            follow = Put<Follow>("follow", at); follow.owner = owner;
            all = Put<FollowAll>("all", at); all.owner = owner;
            pole = Put<PoleFollow>("pole", at); pole.owner = owner;
            dive = Put<DiveFollow>("dive", at); dive.owner = owner;
            ski = Put<SkiCameraFollow>("ski", at); ski.fighter1 = owner;
        });
        Host.Frame(Dt);
        owner.transform.position = new Vector3(3, 4, 5);
        Host.Frame(Dt);
        Near(new Vector3(3, 5, -5), follow.transform.position); // height kept
        Near(new Vector3(3, 9, -5), all.transform.position);
        Near(new Vector3(3, (9 - 3.46f) * 0.5f + 3.46f, -5), pole.transform.position); // half the rise above 3.46
        Near(new Vector3(0, 5, -10), dive.transform.position); // stays, and looks up 60% of the way
        Near(Quaternion.AngleAxis(-Mathf.Atan2(4 - 5, 5 + 10) * Mathf.Rad2Deg * 0.6f, Vector3.right), dive.transform);
        Near(new Vector3(3, 9, -5), ski.transform.position);
        ski.fighter1 = other; // a new fighter: the offset is taken afresh from it
        Host.Frame(Dt);
        other.transform.position = new Vector3(10, 1, 0);
        Host.Frame(Dt);
        Near(new Vector3(3, 10, -5), ski.transform.position);
    }

    [Fact]
    public void CameraTurnsTheBillboardsAndLightsItsSide()
    {
        var cam = MakeCamera("cam");
        cam.transform.rotation = Quaternion.Euler(20, 30, 0);
        var lights = cam.gameObject.AddComponent<SetLights>();
        lights.activeLight = Make("active"); lights.inactiveLight = Make("inactive");
        var boards = Put<Billboards>("billboards");
        GameObject sign = Make("sign", boards.gameObject), flag = Make("flag", boards.gameObject);
        Globals.playersOnDevice = 1;
        Host.Frame(Dt);
        Near(cam.transform.rotation, sign.transform);
        Near(cam.transform.rotation, flag.transform);
        Assert.True(lights.activeLight.activeSelf && !lights.inactiveLight.activeSelf);
        Globals.playersOnDevice = 2;
        Host.Frame(Dt);
        Assert.True(!lights.activeLight.activeSelf && lights.inactiveLight.activeSelf);
        MainGame.ResetAll();
    }

    [Fact]
    public void ScreenCursorLinesAndTheGuiFollowTheDevice()
    {
        var check = Put<FullScreenCheck>("check");
        var line = Put<DrawLine>("line"); line.gameObject.AddComponent<LineRenderer>();
        line.start = Make("a"); line.end = Make("b");
        line.end.transform.position = new Vector3(1, 2, 3);
        Input.SetAxis("Mouse X", 1);
        Host.Run(0.25f, Dt);
        Assert.True(Cursor.visible);
        Assert.Equal(new Vector3(1, 2, 3), line.GetComponent<LineRenderer>().GetPosition(1));
        Input.SetAxis("Mouse X", 0);
        Host.Run(2.125f, Dt);
        Assert.False(Cursor.visible); // two seconds without the mouse
        Screen.fullScreen = true;
        Host.Frame(Dt);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height)); // the desktop's size
        Screen.fullScreen = false;
        Host.Frame(Dt);
        Assert.Equal((1280, 720), (Screen.width, Screen.height)); // the window's again
        Cursor.visible = true;

        var gui = MakeCamera("gui");
        gui.rect = new Rect(0, 0, 0.5f, 1);
        GameObject left = Make("left"), right = Make("right");
        GameObject top = Make("TOP", left), bottom2 = Make("BOTTOM_2", Make("panel", right));
        Globals.playersOnDevice = 2; Globals.multiplayer = true; MainGame.splitScreen = MainGame.SPLITSCREEN.ABOVE_BELOW;
        MainGame.AlignGUI(gui, left, right, 10);
        Assert.Equal(-10f * 640 / 720, left.transform.localPosition.x, 4);
        Assert.Equal(10f * 640 / 720, right.transform.localPosition.x, 4);
        Assert.Equal(Vector3.one * 1.5f, top.transform.localScale);
        Assert.Equal(Vector3.one * 1.5f, bottom2.transform.localScale);
        MainGame.ResetAll();
        Assert.True(Globals.playersOnDevice == 1 && !Globals.multiplayer && MainGame.splitScreen == MainGame.SPLITSCREEN.NONE);

        var member = new LobbyMember { man = Make("man") };
        var face = Make("face", member.man).AddComponent<MeshRenderer>();
        face.sharedMaterials = new[] { new Material(), new Material() };
        var avatar = new Texture2D(4, 4);
        member.SetTexture(avatar);
        Assert.Same(avatar, face.sharedMaterials[1].mainTexture);
        Assert.Null(face.sharedMaterials[0].mainTexture);
    }
}
