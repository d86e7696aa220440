/*
 * Steps each script on its own object through Host.Run at a fixed frame of 1/32 s and checks it
 * against a closed-form value of the elapsed time. The scripts covered are moving, turning and
 * growing props; colour, texture and light cyclers; animation clips and sprite sheets; followers;
 * billboards and lights that follow the camera; screen and GUI handling; Bezier paths with the
 * road mesh laid along them; and editor-time tile snapping. Editor hooks are triggered with
 * SendMessage("OnDrawGizmos"), and trigger contacts with SendMessage carrying the other collider.
 * Within a test the runs add up, so each assertion's time is the sum of all the runs before it.
 */
using System.Linq;
using SolreDex.FighterAnimals.Hardware;
using UnityEngine;
using Xunit;

/// <summary>Scene parts: timed props, cameras and followers, paths, editor helpers.</summary>
public class PartsTests : SceneTest
{
    /// <summary>
    /// Every run length below is a whole multiple of this, so frame counts come out exact.
    /// </summary>
    const float Dt = 1f / 32f; // exact in binary

    /// <summary>
    /// Makes a named object at a world point and adds the script under test to it.
    /// </summary>
    static T Put<T>(string name, Vector3 at = default) where T : Component
    {
        var go = Make(name);
        go.transform.position = at;
        return go.AddComponent<T>();
    }
    static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }
    static void Run(float seconds) { Host.Run(seconds, Dt); }
    static Material Mat(Component c) { return c.GetComponent<Renderer>().sharedMaterial; }
    /// <summary>
    /// Passes within 0.05° of the expected rotation and uses the object's name as the failure
    /// message.
    /// </summary>
    static void Near(Quaternion e, Transform t) { Assert.True(Quaternion.Angle(e, t.rotation) < 0.05f, t.name); }
    static void Near(Vector3 e, Vector3 a) { Assert.True((e - a).magnitude < 1e-3f, e + " != " + a); }

    [Fact]
    public void PropsMoveTurnAndGrowByTheTime()
    {
        var ball = Put<ballHitTree>("ball"); ball.creak = new AudioClip("creak", 1); ball.gameObject.AddComponent<AudioSource>();
        var tree = Put<TreeBend>("tree").gameObject.AddComponent<BoxCollider>();
        var wobble = Put<Wobble>("wobble");
        var pulse = Put<throb>("throb"); pulse.speed = 1; pulse.amount = 0.5f; pulse.transform.localScale = Vector3.one * 2;
        var rocker = Put<rock>("rock"); rocker.speed = 2; rocker.angle = 20; rocker.axis = Vector3.forward;
        var swinger = Put<swing>("swing");
        var spin = Put<RotateMe>("spin");
        var mover = Put<moveacross>("mover"); mover.speed = 4; mover.end = V(2, 0, 0);
        var hedgehog = Put<porcupine>("porcupine");
        var grow = Put<Grow>("grow");
        var croc = Put<Croc>("croc");
        var running = Make("driver", croc.gameObject, typeof(Animation)).GetComponent<Animation>().AddState("running", 1);
        // One frame first, so each script has started before the ball hits.
        Run(Dt);
        ball.SendMessage("OnTriggerEnter", tree); // the tree bends at 120° a second, up to 30°
        Run(0.125f);
        // 0.125 s after the hit, at 120° a second, the tree has tilted 15° about x.
        Near(Quaternion.Euler(-15, 0, 0), tree.transform);
        // This brings the clock to 0.5 s. The croc starts running there, and 0.25 s more makes T =
        // 0.75.
        Run(0.5f - 0.125f - Dt);
        croc.StartRunning();
        Run(0.25f);
        const float T = 0.75f;
        // By now the bend has reached its 30° cap.
        Near(Quaternion.Euler(-30, 0, 0), tree.transform);
        Assert.Equal(new[] { "creak" }, ball.GetComponent<AudioSource>().played);
        // Once the ball leaves, the tree is expected upright again by the end of the test.
        ball.SendMessage("OnTriggerExit", tree);
        Near(Quaternion.Euler(10, Mathf.Cos(T * 5) * 30, 0), wobble.transform);
        // throb: 2 × (1 + 0.5 · sin²(0.75π)) = 2 × (1 + 0.5 · 0.5) = 2.5.
        Assert.Equal(2 * (1 + 0.5f * Mathf.Pow(Mathf.Sin(T * Mathf.PI), 2)), pulse.transform.localScale.x, 4);
        // rock: sin(T · speed) · angle about its axis, sin(1.5) · 20 ≈ 19.95°.
        Near(Quaternion.Euler(0, 0, Mathf.Sin(T * 2) * 20), rocker.transform);
        Near(Quaternion.Euler(0, 0, Mathf.Sin(T) * 30), swinger.transform);
        // RotateMe turns one radian a second about up, so 0.75 rad ≈ 43° at T.
        Near(Quaternion.AngleAxis(T * Mathf.Rad2Deg, Vector3.up), spin.transform);
        // 0.125 a frame: past the end at frame 17, back to the start; 7 frames on.
        Near(V(0.875f, 0, 0), mover.transform.position);
        // The clock is now at 1 s.
        Run(0.25f);
        // 50 fixed steps of 0.2: turned at 8.27 on step 42, 8 steps back.
        Assert.Equal(8.27f - 1.6f, hedgehog.transform.position.z, 3);
        // r^(5/3) grows 5/3 a second; it rises by half its scale, drifts left.
        Vector3 g = grow.transform.position;
        // At t = 1 the scale is (1 + 5/3)^0.6 ≈ 1.80, with up to 0.01 allowed above that.
        Assert.InRange(grow.transform.localScale.y, Mathf.Pow(1 + 5f / 3f, 0.6f), Mathf.Pow(1 + 5f / 3f, 0.6f) + 0.01f);
        // With y at half the scale, this is x = -0.7 · (scale - 1): 0.7 to the left for each unit
        // of growth, about -0.56 here.
        Assert.Equal(-(2 * g.y - 1) * 0.7f, g.x, 4);
        // Half a second of running has taken the croc to x = -5.
        Assert.Equal(-5f, croc.transform.position.x, 3);
        // StartRunning plays the child's running clip, looped, at speed 4.
        Assert.True(running.enabled && running.speed == 4 && running.wrapMode == WrapMode.Loop);
        Near(Quaternion.identity, tree.transform);
    }

    [Fact]
    public void ColoursTexturesAndLightsChangeByTheTime()
    {
        // One material is shared by the six renderers. The scripts must change their own copies,
        // which is why shared is still white at the check further down.
        var shared = new Material();
        var cycle = Put<ColorCycle>("cycle"); cycle.speed = 2; cycle.alpha = 0.5f;
        var roll = Put<RollTexture>("roll");
        var shift = Put<ShiftTexture>("shift"); shift.direction = new Vector2(1, 0); shift.speed = 0.5f;
        var uv = Put<translateuv>("uv"); uv.acceleration = 1;
        var random = Put<RandomColors>("random", V(4, 4, 0));
        var paint = Put<SetMaterialColor>("paint"); paint.color = Color.magenta;
        foreach (var c in new Component[] { cycle, roll, shift, uv, random, paint }) c.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared;
        var blink = Put<OnOffControl>("blink"); blink.startOffset = 0.25f; blink.offsets = new[] { 0.5f, 0.25f };
        var light = blink.gameObject.AddComponent<Light>();
        Run(Dt);
        // RandomColors picks one of these six colours.
        Assert.Contains(Mat(random).color, new[] { Color.red, Color.yellow, Color.green, Color.blue, Color.cyan, Color.magenta });
        Assert.Equal(Color.magenta, Mat(paint).color);
        paint.color = Color.cyan;
        paint.SendMessage("OnDrawGizmos"); // a fresh copy takes the colour
        Assert.Equal(Color.cyan, Mat(paint).color);
        Assert.Equal(Color.white, shared.color);
        var info = Put<GameInfo>("info"); info.plane = Make("plane", null, typeof(MeshRenderer)); info.planeHeight = -2;
        info.groundMaterial = shared;
        info.SendMessage("OnDrawGizmos");
        Assert.Same(shared, Mat(info.plane.transform)); // and the plane its height
        Assert.Equal(-2f, info.plane.transform.localPosition.y);
        // The clock is now at 0.875 s.
        Run(0.875f - Dt);
        Assert.False(light.enabled); // off once 0.25 + 0.5 s have passed
        Run(0.125f);
        // At t = 1 s, speed 2 puts the cycle at 2 rad. The expected red and green are those of
        // pure red with its hue rotated by that angle about the grey axis.
        float cos = Mathf.Cos(2), sin = Mathf.Sin(2);
        Color c0 = Mat(cycle).color;
        Assert.Equal((1 + 2 * cos) / 3, c0.r, 4);
        Assert.Equal((1 - cos - Mathf.Sqrt(3) * sin) / 3, c0.g, 4);
        Assert.Equal(0.5f, c0.a);
        Assert.Equal(new Vector2(0, -0f), Mat(roll).mainTextureOffset); // two whole turns a second
        // ShiftTexture: direction (1, 0) × 0.5 a second × 1 s = 0.5.
        Assert.Equal(new Vector2(0.5f, 0), Mat(shift).mainTextureOffset);
        // The range of 0.02 absorbs the 1/32 s stepping of the e^t - 1 growth.
        Assert.InRange(Mat(uv).GetTextureOffset("_MainTex").x, 1.718f, 1.738f); // e - 1
        Run(0.125f);
        Assert.True(light.enabled); // on again 0.25 s later
    }

    [Fact]
    public void ClipsLoopPlayAndSnapOnTime()
    {
        var looped = Put<LoopAnimation>("loop").gameObject.AddComponent<Animation>();
        // The idle state's clip is set as the animation's default clip.
        looped.clip = looped.AddState("idle", 0.5f).clip;
        var set = Put<SetAnimation>("wave"); set.animName = "wave"; set.speed = 2; set.loop = true;
        var waved = set.gameObject.AddComponent<Animation>(); waved.AddState("wave", 0.5f);
        // "absent" names no state, so this SetAnimation leaves its animation stopped.
        var none = Put<SetAnimation>("none"); none.animName = "absent";
        var unknown = none.gameObject.AddComponent<Animation>(); unknown.AddState("wave", 0.5f);
        var lying = Put<SnappingCroc>("croc").gameObject.AddComponent<Animation>();
        // A one-second looping lying clip, with a 0.2 s snap sound on the same object.
        var state = lying.AddState("lying", 1); state.wrapMode = WrapMode.Loop; lying.clip = state.clip;
        var snap = lying.gameObject.AddComponent<AudioSource>(); snap.playOnAwake = false; snap.clip = new AudioClip("snap", 0.2f);
        var bubble = Put<Bubble>("bubble").gameObject.AddComponent<Animation>();
        bubble.AddState("Bubble expand", 0.5f); bubble.AddState("idle", 1).wrapMode = WrapMode.Loop;
        bubble.Play("idle");
        Run(1.25f);
        Assert.True(looped.IsPlaying("idle"));
        Assert.Equal(2.5f, waved["wave"].time, 3); // still playing, twice as fast
        Assert.False(unknown.isPlaying);
        Run(1.25f);
        // By 2.5 s, the point 0.01 into the loop has come round at 0.01, 1.01 and 2.01 s.
        Assert.Equal(new[] { "snap", "snap", "snap" }, snap.played); // once a loop, at 0.01 of it
        bubble.GetComponent<Bubble>().Expand(2);
        Run(0.25f);
        Assert.False(bubble.IsPlaying("idle"));
        Assert.Equal(0.25f, bubble["Bubble expand"].normalizedTime, 3);
    }

    [Fact]
    public void SpriteSheetShowsItsFramesAndPropsGoWhenDone()
    {
        var sheet = Put<SpriteSheet>("sheet"); sheet.framesPerSecond = 10;
        var once = Put<SpriteSheet>("once"); once.framesPerSecond = 10; once.destroyWhenDone = true;
        foreach (var s in new[] { sheet, once }) s.gameObject.AddComponent<MeshRenderer>();
        var rocket = Put<Rocket>("rocket");
        var deleteMe = Put<DeleteMe>("deleteMe");
        var ball = Put<Snowball>("snowball");
        Transform captured = Make("captured", ball.gameObject).transform;
        var hurdles = Put<MultiJump>("hurdles").transform;
        for (int i = 0; i < 6; i++) Make("hurdle (" + i + ")", hurdles.gameObject);
        // Kept inactive; the snowball reaches it only through the static Skiing.instance.
        var skier = Make("skiing"); skier.SetActive(false);
        Skiing.instance = skier.AddComponent<Skiing>();
        Run(0.75f);
        Near(V(0.4f, 0.6f), Mat(sheet).mainTextureOffset); // frame 7 of 5 by 5: column 2, row 1
        Near(V(0.2f, 0.2f), Mat(sheet).mainTextureScale);
        // The scale stays 1/5 by 1/5 from frame to frame.
        Run(Dt);
        Near(V(0.2f, 0.2f), Mat(sheet).mainTextureScale);
        // MultiJump gives its six hurdles heights of 1, 2, 2, 2, 2 and 3, in any order.
        Assert.Equal(new[] { 1f, 2, 2, 2, 2, 3 }, hurdles.Cast<Transform>().Select(h => h.localScale.y).OrderBy(y => y));
        // DestroyMe has taken effect by the end of the next frame.
        deleteMe.SendMessage("DestroyMe");
        Run(Dt);
        Assert.True(deleteMe == null);
        var trees = Enumerable.Range(0, 10).Select(i => Make("tree").AddComponent<BoxCollider>()).ToList();
        foreach (var t in trees) ball.SendMessage("OnTriggerEnter", t);
        var elephant = Make("Fighter 4 Elephant").AddComponent<BoxCollider>();
        ball.SendMessage("OnTriggerEnter", elephant);
        Assert.Equal(9, trees.Count(t => t.transform.parent == captured)); // only the first nine
        // The elephant is still captured after the tree limit is reached.
        Assert.Same(captured, elephant.transform.parent);
        Assert.True(Skiing.instance.inSnowball);
        // At 2.25 s both the rocket and the one-shot sheet remain.
        Run(1.5f - Dt);
        Assert.True(rocket != null && once != null);
        Run(0.75f);
        Assert.True(rocket == null && once == null); // after three seconds; after its 25 frames
        Near(V(0, 0.6f), Mat(sheet).mainTextureOffset); // frame 30 is 5 of the next turn
        // 0.25 a second over 151 fixed steps; the captured keep their world size.
        Assert.Equal(1 + 151 * 0.005f, ball.transform.localScale.x, 3);
        // Captured children keep a world scale of 1 while the ball grows under them.
        Assert.Equal(1f, captured.lossyScale.x, 2);
    }

    [Fact]
    public void FollowersKeepTheirPlaceByTheirOwner()
    {
        GameObject owner = Make("owner"), other = Make("other");
        var at = V(0, 5, -10);
        var follow = Put<Follow>("follow", at); follow.owner = owner;
        var all = Put<FollowAll>("all", at); all.owner = owner;
        var pole = Put<PoleFollow>("pole", at); pole.owner = owner;
        var dive = Put<DiveFollow>("dive", at); dive.owner = owner;
        var ski = Put<SkiCameraFollow>("ski", at); ski.fighter1 = owner;
        // One frame before the owner moves, so each follower records its offset from the owner's
        // start.
        Run(Dt);
        owner.transform.position = V(3, 4, 5);
        Run(Dt);
        Near(V(3, 5, -5), follow.transform.position); // height kept
        Near(V(3, 9, -5), all.transform.position);
        Near(V(3, (9 - 3.46f) * 0.5f + 3.46f, -5), pole.transform.position); // half the rise above 3.46
        Near(at, dive.transform.position); // stays, and turns 60% of the way to the diver
        // A pitch toward the owner, who is at (y 4, z 5) as seen from (y 5, z -10), taking 60% of
        // that angle.
        Near(Quaternion.AngleAxis(-Mathf.Atan2(4 - 5, 5 + 10) * Mathf.Rad2Deg * 0.6f, Vector3.right), dive.transform);
        Near(V(3, 9, -5), ski.transform.position);
        ski.fighter1 = other; // a new offset from the new fighter
        Run(Dt);
        other.transform.position = V(0, 1, 0);
        Run(Dt);
        // The offset taken at the switch, (3, 9, -5) from the origin, is kept as the new fighter
        // moves to (0, 1, 0).
        Near(V(3, 10, -5), ski.transform.position);
    }

    [Fact]
    public void CameraTurnsTheBillboardsAndLightsItsSide()
    {
        var cam = MakeCamera("cam");
        cam.transform.rotation = Quaternion.Euler(20, 30, 0);
        var lights = cam.gameObject.AddComponent<SetLights>();
        lights.activeLight = Make("active"); lights.inactiveLight = Make("inactive");
        var sign = Make("sign", Put<Billboards>("billboards").gameObject);
        Globals.playersOnDevice = 1;
        Run(Dt);
        // The billboard's child copies the camera's rotation.
        Near(cam.transform.rotation, sign.transform);
        // With one player on the device the active light shows; with two it swaps to the inactive
        // one.
        Assert.True(lights.activeLight.activeSelf && !lights.inactiveLight.activeSelf);
        Globals.playersOnDevice = 2;
        Run(Dt);
        Assert.True(!lights.activeLight.activeSelf && lights.inactiveLight.activeSelf);
        // ResetAll restores the single-player defaults for the tests that follow.
        MainGame.ResetAll();
    }

    [Fact]
    public void ScreenCursorLinesAndTheGuiFollowTheDevice()
    {
        Put<FullScreenCheck>("check");
        var line = Put<DrawLine>("line"); line.gameObject.AddComponent<LineRenderer>();
        line.start = Make("a"); line.end = Make("b");
        line.end.transform.position = V(1, 2, 3);
        Input.SetAxis("Mouse X", 1);
        Run(0.25f);
        Assert.True(Cursor.visible);
        Assert.Equal(V(1, 2, 3), line.GetComponent<LineRenderer>().GetPosition(1));
        Input.SetAxis("Mouse X", 0);
        // The mouse has been idle from 0.25 s to 2.375 s, which hides the cursor.
        Run(2.125f);
        Assert.False(Cursor.visible); // two seconds without the mouse
        Screen.fullScreen = true;
        Run(Dt);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height)); // the desktop's size
        Screen.fullScreen = false;
        Run(Dt);
        Assert.Equal((1280, 720), (Screen.width, Screen.height)); // the window's again
        // Makes the cursor visible again for the tests that follow.
        Cursor.visible = true;

        var gui = MakeCamera("gui");
        // A GUI camera over the left half of the screen.
        gui.rect = new Rect(0, 0, 0.5f, 1);
        GameObject left = Make("left"), right = Make("right");
        GameObject top = Make("TOP", left), bottom2 = Make("BOTTOM_2", Make("panel", right));
        Globals.playersOnDevice = 2; Globals.multiplayer = true; MainGame.splitScreen = MainGame.SPLITSCREEN.ABOVE_BELOW;
        MainGame.AlignGUI(gui, left, right, 10);
        // The offset of 10 is scaled by the camera's pixel width over its height: 640/720 for half
        // of the 1280 × 720 window.
        Assert.Equal(-10f * 640 / 720, left.transform.localPosition.x, 4);
        Assert.Equal(10f * 640 / 720, right.transform.localPosition.x, 4);
        // In an above/below split for two players, the TOP and BOTTOM_2 children are scaled to
        // 1.5.
        Assert.Equal(Vector3.one * 1.5f, top.transform.localScale);
        Assert.Equal(Vector3.one * 1.5f, bottom2.transform.localScale);
        MainGame.ResetAll();
        Assert.True(Globals.playersOnDevice == 1 && !Globals.multiplayer && MainGame.splitScreen == MainGame.SPLITSCREEN.NONE);

        var member = new LobbyMember { man = Make("man") };
        var face = Make("face", member.man).AddComponent<MeshRenderer>();
        face.sharedMaterials = new[] { new Material(), new Material() };
        member.SetTexture(new Texture2D(4, 4) { name = "avatar" });
        // The avatar goes only to the face's second material; the first keeps no texture.
        Assert.Equal("avatar", face.sharedMaterials[1].mainTexture.name);
        Assert.Null(face.sharedMaterials[0].mainTexture);
    }

    /// <summary>
    /// Adds a path node whose ControlIn and ControlOut children are its handles.
    /// </summary>
    static void Node(GameObject path, Vector3 at, Vector3 controlIn, Vector3 controlOut)
    {
        var node = Make("node", path);
        node.transform.position = at;
        Make("ControlIn", node).transform.position = controlIn;
        Make("ControlOut", node).transform.position = controlOut;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PathsRunThroughTheirNodesAndCloseOnlyWhenLooped(bool loop)
    {
        var path = Put<Bezier>("path"); path.loop = loop;
        Node(path.gameObject, Vector3.zero, V(0, -4, 0), V(0, 2, 0));
        Node(path.gameObject, V(4, 0, 0), V(4, 2, 0), V(6, -2, 0));
        Node(path.gameObject, V(8, 0, 0), V(6, 2, 0), V(8, -4, 0));
        var mover = Put<MoveAlongBezier>("mover"); mover.bezier = path.gameObject; mover.rotateWithBezier = true;
        // Nodes and half ways: an open path leaves out its end, a loop comes round.
        var points = new[] { Vector3.zero, V(2, 1.5f, 0), V(4, 0, 0), V(6, 0, 0), V(8, 0, 0), V(4, -3, 0) };
        // Two points per section: the open path has 2 sections between its 3 nodes (4 points), the
        // loop 3 (6 points).
        Assert.Equal(points.Take(loop ? 6 : 4), path.GetPointList(2));
        // Twenty points per section: 40 for the open path, 60 for the loop.
        Assert.Equal(loop ? 60 : 40, path.GetPointList(20).Count);
        Run(1); // a section a second: on the second node, turned along its handle
        Near(V(4, 0, 0), mover.transform.position);
        // The handle from (4, 2) to (6, -2) points down and to the right at -45°, read back as
        // 315.
        Assert.Equal(315f, mover.transform.eulerAngles.z, 3);
        Run(1.5f);
        // At 2.5 s the mover is half way through a third section. The loop's closing section has
        // its midpoint at (4, -3); the open path has only two sections, so the mover has wrapped
        // to the first one's midpoint.
        Near(loop ? V(4, -3, 0) : V(2, 1.5f, 0), mover.transform.position);
        Assert.False(path.transform.GetChild(0).gameObject.activeSelf); // the nodes are hidden in play
    }

    [Fact]
    public void RoadMeshIsLaidAlongThePathAndWelded()
    {
        var piece = Make("piece", null, typeof(MeshRenderer)).AddComponent<MeshFilter>();
        // A single quad, 2 wide, with its right edge raised by 1, running from z -1 to 1.
        piece.sharedMesh = new Mesh
        {
            vertices = new[] { V(-1, 0, -1), V(1, 1, -1), V(-1, 0, 1), V(1, 1, 1) },
            uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
            triangles = new[] { 0, 2, 1, 2, 3, 1 },
        };
        piece.GetComponent<Renderer>().sharedMaterial = new Material();
        var path = Put<Bezier>("path");
        // Nodes at z = 0, 3 and 6 with straight handles make two straight sections, each 3 long.
        for (int z = 0; z <= 6; z += 3) Node(path.gameObject, V(0, 0, z), V(0, 0, z - 1), V(0, 0, z + 1));
        var road = Put<MeshOnBezier>("road", V(10, 0, 0));
        var filter = road.gameObject.AddComponent<MeshFilter>(); road.gameObject.AddComponent<MeshRenderer>(); road.gameObject.AddComponent<MeshCollider>();
        road.roadPiece = piece.gameObject; road.bezier = path; road.width = 2; road.height = 0.5f;
        Run(Dt);
        // Two sections welded at the joint, in the road's space: x across, z along.
        Assert.Equal(new[] { V(-12, 0, 0), V(-8, 0.5f, 0), V(-12, 0, 3), V(-8, 0.5f, 3),
            V(-12, 0, 6), V(-8, 0.5f, 6) }, filter.sharedMesh.vertices);
        // The second section's triangles reuse the joint's vertices 2 and 3 instead of new copies.
        Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 2, 4, 3, 4, 5, 3 }, filter.sharedMesh.triangles);
        Assert.Same(filter.sharedMesh, road.GetComponent<MeshCollider>().sharedMesh);
        Assert.Same(Mat(piece), Mat(road));
    }

    [Theory]
    [InlineData(0.24f, 0f, 0.9765625f, 1.9921875f)]  // 3 tiles wide: x on a half tile
    [InlineData(0.16f, 0f, 0.9375f, 1.9921875f)]     // 2 wide: x on an edge
    [InlineData(0.24f, 90f, 0.9765625f, 1.9921875f)] // turned, 3 wide: z on a half tile
    [InlineData(0.16f, 90f, 0.9765625f, 1.953125f)]  // turned, 2 wide: z on an edge
    public void EditorSnapsTilesToTheGrid(float width, float turn, float x, float z)
    {
        var tile = Put<TileScript>("tile", V(1, 0.3f, 2));
        tile.transform.localScale = V(width, 1, 0.1f);
        tile.transform.localEulerAngles = V(0, turn, 0);
        tile.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
        tile.SendMessage("OnDrawGizmos");
        // The width is rounded to whole steps of 0.078125 (1/12.8): 0.24 becomes 3 steps and 0.16
        // becomes 2. The y scale becomes 1 and the depth one step.
        Near(V(Mathf.Floor(width / 0.078125f + 0.5f) * 0.078125f, 1, 0.078125f), tile.transform.localScale);
        // Along each axis, the number of steps the tile spans decides the snap: an odd count
        // centres on a half step, an even count on a grid line. x = 1 is 12.8 steps and goes to
        // 12.5 (0.9765625) or 12 (0.9375); z = 2 goes to 25.5 or 25 steps.
        Near(V(x, 0.3f, z), tile.transform.localPosition);
        // The texture repeats once per grid step across the width.
        Assert.Equal(width * 12.8f, Mat(tile).mainTextureScale.x, 4);
        Material copy = Mat(tile);
        tile.SendMessage("OnDrawGizmos");
        Assert.Same(copy, Mat(tile));                  // one copy, kept over the draws
    }
}
