/*
 * Checks the Globals helpers (finding a child, translating with a fallback to the key, word
 * wrapping, the order of events) and runs the host's frame loop over a scene registered in code.
 * Test parallelisation is turned off for the whole assembly, since these tests share the static
 * Host and Globals state with the other test classes.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules of Globals that the jobs rest on, and the host's frame loop on a real script.</summary>
public class GlobalsTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test here begins with the host reset.
    /// </summary>
    public GlobalsTests() { Host.Reset(); }

    [Fact]
    public void GetChildFindsADescendantAtAnyDepthOrNull()
    {
        var root = new GameObject("root");
        var mid = new GameObject("mid");
        var deep = new GameObject("deep");
        mid.transform.SetParent(root.transform);
        deep.transform.SetParent(mid.transform);
        Assert.Same(deep, Globals.GetChild(root, "deep"));
        // A name that matches nothing anywhere under root gives null rather than an exception.
        Assert.Null(Globals.GetChild(root, "absent"));
    }

    [Fact]
    public void TranslatesThroughTheLanguageAndFallsBackToTheKey()
    {
        // The language table is loaded first, and SetupDictionary is called again after each
        // change of language so that T reads from the chosen entries.
        Globals.LoadLanguage();
        Globals.language = "Japanese";
        Globals.SetupDictionary();
        Assert.Equal("スキー", Globals.T("Skiing"));
        Assert.Equal("no such key", Globals.T("no such key"));
        Assert.True(Globals.nonEuropean("Japanese"));
        Assert.False(Globals.nonEuropean("French"));
        // English is put back at the end so later tests read untranslated text.
        Globals.language = "English";
        Globals.SetupDictionary();
        Assert.Equal("Skiing", Globals.T("Skiing"));
    }

    [Fact]
    public void WordWrapBreaksAtSpacesWithinTheWidth()
    {
        // At width 13, "the eight events" would take 16 characters, so the first break falls after
        // "eight". "events of the" is exactly 13 characters and fits, which leaves "day" on the
        // last line.
        Assert.Equal("the eight\nevents of the\nday", Globals.WordWrap("the eight events of the day", 13));
    }

    [Fact]
    public void EventsRunInOrderThenTheResults()
    {
        Globals.Setup();
        Assert.Equal("Skiing", Globals.GetThisRace());
        Assert.Equal("Hurdles", Globals.GetNextRace());
        Assert.Equal(6, Globals.GetRaceNumber("Pole Vault"));
        // After one step the race is Hurdles, the second event. Seven more calls go past the
        // eighth event and land on FinalScores.
        for (int i = 1; i < 8; i++) Globals.GetNextRace();
        Assert.Equal("FinalScores", Globals.GetThisRace());
    }

    [Fact]
    public void FrameLoopStartsAndUpdatesASceneBuiltInCode()
    {
        Pulsate pulse = null;
        Host.Register("Splash", () => {
            new GameObject("splash").AddComponent<PreScreen>();
            var go = new GameObject("pulse");
            go.transform.localScale = new Vector3(2, 2, 2);
            pulse = go.AddComponent<Pulsate>();
        });
        Host.LoadScene("Splash");
        Host.Run(0.525f, 0.025f);
        // This is 21 steps of 0.025 s. The expected scale is the base 2 times (1 + half the
        // fraction of 10t): 5.25 mod 1 = 0.25, so 2 × 1.125 = 2.25.
        Assert.Equal(2f * (1 + (0.525f * 10 % 1) * 0.5f), pulse.transform.localScale.x, 3);
        Host.Run(0.6f, 0.025f);
        // By 1.125 s in all, the scene has moved on to TitleScreen. The pulse object of the old
        // scene is destroyed, which Unity's overloaded == reports as equal to null.
        Assert.Equal("TitleScreen", Host.sceneName);
        Assert.True(pulse == null);
    }
}
