using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's hands for the tests: a fresh engine for each test, objects built as a scene would
/// hold them, and a player's keys, buttons and clicks, each held for one frame.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        SteamStandIn.Reset();
        SteamManager.ResetForTests();
        PlayerPrefs.DeleteAll();
        Debug.output = s => { };
    }

    /// <summary>An object with the given components, under a parent when one is given.</summary>
    public static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A camera looking along +z from z = -10, tagged main when asked.</summary>
    public static Camera MakeCamera(string name, bool main = true, bool orthographic = true)
    {
        var go = Make(name);
        go.transform.position = new Vector3(0, 0, -10);
        if (main) go.tag = "MainCamera";
        var cam = go.AddComponent<Camera>();
        cam.orthographic = orthographic;
        return cam;
    }

    /// <summary>An animal as the scenes hold it: its clips (a second long unless told) on a "driver" child.</summary>
    public static GameObject Animal(string name, Vector3 at, params string[] clips) { return Animal(name, at, 1f, clips); }
    public static GameObject Animal(string name, Vector3 at, float clipLength, params string[] clips)
    {
        GameObject a = Make(name);
        a.transform.position = at;
        var anims = Make("driver", a, typeof(Animation)).GetComponent<Animation>();
        foreach (string c in clips) anims.AddState(c, clipLength);
        return a;
    }
    public static Text Label(string name) { return Make(name, null, typeof(Text)).GetComponent<Text>(); }

    public static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

    public static void Tap(KeyCode key) { Input.SetKey(key, true); Host.Frame(); Input.SetKey(key, false); Host.Frame(); }
    public static void TapButton(string button) { Input.SetButton(button, true); Host.Frame(); Input.SetButton(button, false); Host.Frame(); }

    /// <summary>Holds an axis for one frame, then lets it go for one.</summary>
    public static void Push(string axis, float value) { Input.SetAxis(axis, value); Host.Frame(); Input.SetAxis(axis, 0); Host.Frame(); }

    /// <summary>Presses and lets go of the "Click" and "Fire1" buttons with the mouse at a screen point.</summary>
    public static void Click(Vector3 screen)
    {
        Input.SetMousePosition(screen);
        Input.SetButton("Click", true); Input.SetButton("Fire1", true);
        Host.Frame();
        Input.SetButton("Click", false); Input.SetButton("Fire1", false);
        Host.Frame();
    }

    /// <summary>Clicks where the camera sees the object.</summary>
    public static void ClickOn(GameObject target, Camera cam) { Click(cam.WorldToScreenPoint(target.transform.position)); }
}
