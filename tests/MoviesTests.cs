using System.Linq;
using System.Reflection;
using SolreDex.FighterAnimals;
using UnityEngine;
using Xunit;

/// <summary>Jobs 26-28: the Movies menu, the movie cutscenes' directors, the egg smasher.</summary>
public class MoviesTests : SceneTest
{
    public MoviesTests()
    {
        // The menu's unlocks are static for the session: each test starts a fresh session.
        const BindingFlags S = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(Movies).GetField("locked", S).SetValue(null, Enumerable.Repeat(true, 8).ToArray());
        typeof(Movies).GetField("unlockAll", S).SetValue(null, false);
        Movies.unlockedAll = false;
        Globals.playingTimeLastSession = 0;
    }

    Camera cam;
    GameObject[] buttons;
    Movies menu;

    static GameObject Anim(string name, GameObject parent, params string[] clips)
    {
        var g = Make(name, parent, typeof(Animation));
        foreach (string c in clips) g.GetComponent<Animation>().AddState(c, 10f);
        return g;
    }
    static string Playing(GameObject g) => string.Join(",", g.GetComponent<Animation>().Cast<AnimationState>().Where(s => s.enabled).Select(s => s.name));
    static string Played(Component c) => string.Join(",", c.GetComponent<AudioSource>().played);
    static void Type(string keys) { foreach (char c in keys) { Input.Type(c.ToString()); Host.Frame(); } }

    // ---------------------------------------------------------------- 26. the Movies menu

    void Menu(int wins)
    {
        PlayerPrefs.SetInt("totalWins", wins);
        Host.Build(() => {
            cam = MakeCamera("GUI Camera");
            menu = Make("Movies", null, typeof(AudioSource)).AddComponent<Movies>();
            menu.GUICamera = cam; menu.LeftGUI = Make("left"); menu.RightGUI = Make("right");
            menu.click = new AudioClip("click", 0.1f);
            menu.music = Make("music", null, typeof(AudioSource));
            menu.milesText = Make("miles", null, typeof(TextMesh));
            menu.unlockText = Make("unlock", null, typeof(TextMesh));
            menu.unlockText.SetActive(false);
            menu.youtubeText = Make("youtube", null, typeof(TextMesh));
            menu.titleText = Make("title", null, typeof(TextMesh)).GetComponent<TextMesh>();
            buttons = Enumerable.Range(0, 7).Select(i => {
                var b = Make(i < 6 ? "Movie " + (i + 1) + " Button" : "backButton", null, typeof(MeshRenderer), typeof(BoxCollider));
                b.transform.position = new Vector3(i * 2 - 6, 0, 0);
                b.AddComponent<CustomButton1>().guiCamera = cam;
                if (i < 6) Make("paddlock", b);
                return b;
            }).ToArray();
            menu.buttons = buttons.Take(6).ToArray();
        });
        Host.Run(0.5f);
    }
    string Padlocks() => string.Concat(menu.buttons.Select(b => Globals.GetChild(b, "paddlock").activeSelf ? "L" : "-"));

    [Fact]
    public void MenuOpensTheMoviesWonOrUnlockedByTheWordAfterTheCountdown()
    {
        Menu(12);
        Assert.Equal("Total 12 wins", menu.milesText.GetComponent<TextMesh>().text);
        Assert.Equal("--LLLL", Padlocks());
        Globals.playingTimeLastSession = 7198;
        Type("unlock");
        Host.Frame();
        Assert.Equal("Unlock 1 seconds", menu.unlockText.GetComponent<TextMesh>().text);
        Host.Run(1f);
        Assert.Equal("------", Padlocks());
        Push("Horizontal", 1f);
        Host.Run(0.4f);
        Push("Vertical", -1f);
        Assert.Equal(Color.yellow, buttons[4].GetComponent<Renderer>().material.color);
        Assert.NotEqual(Color.yellow, buttons[1].GetComponent<Renderer>().material.color);
        TapButton("Jump");
        Assert.Equal("fishing", Host.sceneName);
    }

    [Fact]
    public void LockedMovieIsIgnoredTheWordIsTheLastSixKeysAndBackGoesToTheTitle()
    {
        Menu(5);
        ClickOn(buttons[1], cam);
        Assert.Empty(Host.loadedScenes);
        Type("xxunloc");
        Assert.False(menu.unlockText.activeSelf);
        Type("k");
        Assert.True(menu.unlockText.activeSelf);
        ClickOn(buttons[6], cam);
        Assert.Equal("TitleScreen", Host.sceneName);
    }
}
