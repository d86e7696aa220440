/*
 * Registers one builder per scene name with Host, loads the splash, and then steps Host.Frame up
 * to 3600 times. After each frame Main reads Host.sceneName, and any scene other than the two
 * registered ones ends the run; Host.quit also ends it. BuildTitle wires the title scene by hand.
 * It places four menu buttons under LeftGUI, each with its own TextMesh label and the shared
 * orthographic camera, and leaves the three Asian-language titles inactive.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's part for the first scenes: builds the splash (PreScreen) and the title (TitleScreen)
/// as the engine would load them, runs the frame loop, prints the log and each scene it loads, and
/// stops at a scene it has no builder for.
/// </summary>
public static class Program
{
    static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false keeps the new object's local values, so the localPosition set later is
        // measured from the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void BuildTitle()
    {
        var cam = Make("Main Camera", null, typeof(Camera), typeof(AudioSource));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographic = true;
        // SteamStatsAndAchievements.Update does nothing until SteamManager.Initialized is true, so
        // both components share this object.
        var steam = Make("Steam", null, typeof(SteamManager), typeof(SteamStatsAndAchievements));
        // StartMusic.Start plays this source only if it isn't already playing; a copy built by a
        // later reload destroys itself in Awake.
        Make("Music", null, typeof(AudioSource), typeof(StartMusic)).GetComponent<AudioSource>().clip = new AudioClip("title music", 60);

        var title = Make("Title", null, typeof(AudioSource)).AddComponent<TitleScreen>();
        title.fade = Make("Fade", null, typeof(MeshRenderer));
        title.LeftGUI = Make("LeftGUI");
        title.RightGUI = Make("RightGUI");
        string[] names = { "SinglePlayerButton", "TwoPlayerButton", "OppositeButton", "Help Button" };
        title.buttons = new GameObject[names.Length];
        title.localText = new TextMesh[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject b = Make(names[i], title.LeftGUI, typeof(MeshRenderer), typeof(BoxCollider), typeof(CustomButton1));
            // The buttons stack two units apart, top down: y is 3, 1, -1 and -3 for i from 0 to 3.
            b.transform.localPosition = new Vector3(0, 3 - 2 * i, 0);
            b.GetComponent<CustomButton1>().guiCamera = cam.GetComponent<Camera>();
            title.buttons[i] = b;
            title.localText[i] = Make(names[i] + " Text", b, typeof(TextMesh)).GetComponent<TextMesh>();
            title.localText[i].text = names[i];
        }
        GameObject holder = Make("Title Holder");
        title.titleText = Make("Title Text", holder, typeof(MakeText));
        title.titleText.GetComponent<MakeText>().theText = "Sports Day";
        title.titleText.GetComponent<MakeText>().createOnPlay = false;
        title.startText = Make("Start Text", null, typeof(TextMesh));
        title.authorText = Make("Author Text", null, typeof(TextMesh));
        title.japanese_title = Make("Japanese Title");
        title.chinese_title = Make("Chinese Title");
        title.korean_title = Make("Korean Title");
        foreach (GameObject t in new[] { title.japanese_title, title.chinese_title, title.korean_title }) t.SetActive(false);
        title.avatarMaterial = new Material();
    }

    public static void Main()
    {
        Debug.output = s => Console.WriteLine("  log: " + s);
        Host.onSceneLoaded = name => Console.WriteLine("scene: " + name);
        Host.Register("PreScreen", () => Make("Splash").AddComponent<PreScreen>());
        Host.Register("TitleScreen", BuildTitle);
        Host.LoadScene("PreScreen");
        // 60 * 60 gives at most 3600 frames; Host.quit ends the loop sooner.
        for (int frame = 0; frame < 60 * 60 && !Host.quit; frame++)
        {
            Host.Frame();
            if (Host.sceneName != "PreScreen" && Host.sceneName != "TitleScreen")
            {
                Console.WriteLine("no builder for " + Host.sceneName + ": stopped");
                return;
            }
        }
        Console.WriteLine(Host.quit ? "quit" : "stopped after an hour of frames");
    }
}
