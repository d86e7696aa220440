using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Game-wide state shared between scenes (players, animals, the challenge's events and scores,
/// lifetime totals, language) and the small helpers the scenes use.
/// </summary>
public static class Globals {

    /// <summary>
    /// Animal ids. The first six index the six-animal arrays of every scene; the croc is the
    /// seventh entry where a scene has one.
    /// </summary>
    public const int GIRAFFE = 0;
    public const int HIPPO = 1;
    public const int RHINO = 2;
    public const int ELEPHANT = 3;
    public const int ZEBRA = 4;
    public const int LION = 5;
    public const int CROC = 6;

    /// <summary>
    /// One place in the podium ranking: the animal (car) id and its points.
    /// </summary>
    public class ScoreEntry {
        public int carNumber;
        public int score;
    }

    /// <summary>
    /// Debug menus and shortcuts, and the skipped Steam licence check, all hang on this. Read-only
    /// so nothing can switch it on.
    /// </summary>
    public static readonly bool debugMode = false;

    public static int playersOnDevice = 1;
    public static int numberOfPlayers = 1;
    public static int playerNumber = 0;
    public static int playerNumber2 = 1;
    public static bool multiplayer = false;

    /// <summary>
    /// True when the events put the animal chosen in ChooseCharacter (MainGame.YOUR_CAR) in play;
    /// false leaves each event's default animal.
    /// </summary>
    public static bool customCharacter = true;

    /// <summary>
    /// Lets the "Skip" button end an event at once.
    /// </summary>
    public static bool skipLevels = false;

    /// <summary>
    /// False while a popup (help, settings, language) has the input.
    /// </summary>
    public static bool screenEnabled = true;

    /// <summary>
    /// Where Escape and a restart lead: ChooseType in a challenge, ChooseRace in training (the
    /// default game type).
    /// </summary>
    public static string restartScreen = "ChooseRace";

    /// <summary>
    /// Set by initServer when this side answers the calls meant for the server (it has not joined
    /// another game as a client).
    /// </summary>
    public static bool isServer = false;

    /// <summary>
    /// The eight events; each name is also the event's scene name.
    /// </summary>
    static readonly string[] RACE_NAMES = new string[] { "Skiing", "Hurdles", "Darts", "Diving",
        "Tennis", "Trampolining", "Pole Vault", "Gymnastics" };

    /// <summary>
    /// The scene after the eighth event.
    /// </summary>
    const string RESULTS_SCENE = "FinalScores";

    /// <summary>
    /// Index into races of the event being played; races.Length once all are done.
    /// </summary>
    public static int currentRace = 0;
    public static string[] races = (string[])RACE_NAMES.Clone();

    /// <summary>
    /// Score of each event of the challenge, 0..1, indexed by currentRace.
    /// </summary>
    public static float[] levelScores = new float[8];

    public static ScoreEntry[] scoreOrder = NewScoreOrder();

    /// <summary>
    /// Animal of each player and player of each animal; -1 when free.
    /// </summary>
    public static int[] playerToAnimal = new int[] { -1, -1, -1, -1, -1, -1 };
    public static int[] animalToPlayer = new int[] { -1, -1, -1, -1, -1, -1 };

    public static int[] mapSet = new int[0];
    public static int cup = 0;

    public static bool win = false;
    public static int finalScore = 0;

    /// <summary>
    /// This run's amounts; the *LastSession values hold the totals of earlier runs from
    /// PlayerPrefs.
    /// </summary>
    public static float totalPoints = 0;
    public static float totalDistanceTravelled = 0;
    public static float pointsLastSession = 0;
    public static float playingTimeLastSession = 0;
    public static float distanceLastSession = 0;

    public static string connect_lobby = string.Empty;

    public static int animalNumber = 0;

    /// <summary>
    /// Current language, as a SystemLanguage name ("English", "French", ...).
    /// </summary>
    public static string language = SystemLanguage.English.ToString();

    /// <summary>
    /// The languages of the data file (SystemLanguage names), English first.
    /// </summary>
    public static string[] languages = new string[] { SystemLanguage.English.ToString() };

    /// <summary>
    /// Each language's name in itself, in the order of languages, followed by one empty entry that
    /// ends the list (the Language menu offers Length - 1 buttons).
    /// </summary>
    public static string[] localLanguages = new string[] { "English", string.Empty };

    const string LANGUAGE_PREF = "Language";

    /// <summary>
    /// Languages whose letters the 3D text font has no glyphs for.
    /// </summary>
    static readonly string[] NON_EUROPEAN = new string[] { "Japanese", "Chinese", "ChineseSimplified",
        "ChineseTraditional", "Korean", "Arabic", "Hebrew", "Thai" };

    /// <summary>
    /// Rough width of one character of a TextMesh at characterSize 1, in the text's local units.
    /// ResizeText estimates a line's width as characters x characterSize x this x scale.
    /// </summary>
    const float CHAR_WIDTH = 0.5f;

    static bool languageLoaded = false;
    /// <summary>
    /// Rows of the language table after its two header rows; cell 0 is the English key.
    /// </summary>
    static List<string[]> translations = new List<string[]>();
    static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    static ScoreEntry[] NewScoreOrder() {
        ScoreEntry[] order = new ScoreEntry[6];
        for (int i = 0; i < order.Length; i++) {
            order[i] = new ScoreEntry();
            order[i].carNumber = i;
            order[i].score = 0;
        }
        return order;
    }

    /// <summary>
    /// Finds a descendant of parent by name at any depth, nearer levels first; null when absent.
    /// </summary>
    public static GameObject GetChild(GameObject parent, string name) {
        if (parent == null) {
            return null;
        }
        Transform found = FindDescendant(parent.transform, name);
        if (found == null) {
            return null;
        }
        return found.gameObject;
    }

    static Transform FindDescendant(Transform parent, string name) {
        foreach (Transform child in parent) {
            if (child.name == name) {
                return child;
            }
        }
        foreach (Transform child in parent) {
            Transform found = FindDescendant(child, name);
            if (found != null) {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Translates English text into the current language; the text itself when there is no
    /// translation.
    /// </summary>
    public static string T(string text) {
        string translated;
        if (text != null && dictionary.TryGetValue(text, out translated)) {
            return translated;
        }
        return text;
    }

    /// <summary>
    /// Reads the language data once and picks the saved language, or the system's when none was
    /// saved. Later calls do nothing.
    /// </summary>
    public static void LoadLanguage() {
        if (languageLoaded) {
            return;
        }
        ReadLanguageTable();
        string saved = PlayerPrefs.GetString(LANGUAGE_PREF, string.Empty);
        if (saved != string.Empty) {
            language = saved;
        }
        else {
            language = Application.systemLanguage.ToString();
        }
        BuildDictionary();
    }

    /// <summary>
    /// Rebuilds the dictionary for Globals.language (after a choice in the Language menu) and
    /// remembers that language for the next run.
    /// </summary>
    public static void SetupDictionary() {
        if (!languageLoaded) {
            ReadLanguageTable();
        }
        BuildDictionary();
        PlayerPrefs.SetString(LANGUAGE_PREF, language);
    }

    /// <summary>
    /// Fills the dictionary from the table's column for Globals.language. A language the data
    /// doesn't have falls back to English.
    /// </summary>
    static void BuildDictionary() {
        int column = Array.IndexOf(languages, language);
        if (column < 0) {
            Debug.Log("No translation for " + language + ", using " + languages[0]);
            column = 0;
            language = languages[0];
        }
        dictionary = new Dictionary<string, string>();
        foreach (string[] row in translations) {
            string key = row[0];
            if (key == string.Empty || column >= row.Length || row[column] == string.Empty) {
                continue;
            }
            dictionary[key] = row[column];
        }
    }

    /// <summary>
    /// Resources/languages.txt is a tab-separated table: the language ids, then each language's
    /// own name, then one row per English text with its translations. An empty cell has none.
    /// </summary>
    static void ReadLanguageTable() {
        languageLoaded = true;
        translations = new List<string[]>();
        TextAsset asset = Resources.Load<TextAsset>("languages");
        if (asset == null) {
            Debug.Log("Language data not found; English only");
            return;
        }
        List<string[]> rows = new List<string[]>();
        foreach (string line in asset.text.TrimStart('\uFEFF').Split('\n')) {
            string trimmed = line.TrimEnd('\r');
            if (trimmed.Trim() == string.Empty) {
                continue;
            }
            rows.Add(trimmed.Split('\t'));
        }
        if (rows.Count < 2) {
            Debug.Log("Language data has no header rows; English only");
            return;
        }
        languages = new string[rows[0].Length];
        localLanguages = new string[languages.Length + 1];
        for (int a = 0; a < languages.Length; a++) {
            languages[a] = rows[0][a].Trim();
            localLanguages[a] = a < rows[1].Length ? rows[1][a].Trim() : languages[a];
        }
        localLanguages[languages.Length] = string.Empty;
        for (int r = 2; r < rows.Count; r++) {
            translations.Add(rows[r]);
        }
    }

    /// <summary>
    /// True for the languages the 3D text font can't draw; those scenes show UI text instead.
    /// </summary>
    public static bool nonEuropean(string language) {
        return Array.IndexOf(NON_EUROPEAN, language) >= 0;
    }

    /// <summary>
    /// Breaks text at spaces into lines of at most width characters; a longer word keeps a line
    /// to itself. Existing line breaks stay.
    /// </summary>
    public static string WordWrap(string text, int width) {
        if (string.IsNullOrEmpty(text)) {
            return text;
        }
        StringBuilder result = new StringBuilder();
        string[] paragraphs = text.Split('\n');
        for (int p = 0; p < paragraphs.Length; p++) {
            if (p > 0) {
                result.Append('\n');
            }
            string line = string.Empty;
            foreach (string word in paragraphs[p].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
                if (line.Length == 0) {
                    line = word;
                }
                else if (line.Length + 1 + word.Length <= width) {
                    line += " " + word;
                }
                else {
                    result.Append(line).Append('\n');
                    line = word;
                }
            }
            result.Append(line);
        }
        return result.ToString();
    }

    /// <summary>
    /// Shrinks the text's characterSize so its longest line fits maxWidth (in the parent's units).
    /// The width is estimated as characters x characterSize x CHAR_WIDTH x the text's x scale.
    /// </summary>
    public static void ResizeText(TextMesh textMesh, float maxWidth) {
        if (textMesh == null || string.IsNullOrEmpty(textMesh.text)) {
            return;
        }
        int longest = 0;
        foreach (string line in textMesh.text.Split('\n')) {
            longest = Mathf.Max(longest, line.Length);
        }
        float width = longest * textMesh.characterSize * CHAR_WIDTH * Mathf.Abs(textMesh.transform.localScale.x);
        if (width > maxWidth) {
            textMesh.characterSize *= maxWidth / width;
        }
    }

    /// <summary>
    /// The menus are landscape: a device may turn between the two landscape sides but not to
    /// portrait (the portrait split-screen modes change this during play).
    /// </summary>
    public static void ResetOrientation() {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    /// <summary>
    /// Prepares a challenge: the eight events in order from the first, and no scores yet.
    /// </summary>
    public static void Setup() {
        races = (string[])RACE_NAMES.Clone();
        currentRace = 0;
        Array.Clear(levelScores, 0, levelScores.Length);
        scoreOrder = NewScoreOrder();
        win = false;
        finalScore = 0;
    }

    /// <summary>
    /// Scene name of the current event; the results scene once all eight are done.
    /// </summary>
    public static string GetThisRace() {
        if (currentRace >= 0 && currentRace < races.Length) {
            return races[currentRace];
        }
        return RESULTS_SCENE;
    }

    /// <summary>
    /// Moves on to the next event (or the results, after the last) and returns its scene name.
    /// </summary>
    public static string GetNextRace() {
        if (currentRace < races.Length) {
            currentRace++;
        }
        return GetThisRace();
    }

    /// <summary>
    /// The event's index among the eight; -1 for any other name.
    /// </summary>
    public static int GetRaceNumber(string name) {
        return Array.IndexOf(RACE_NAMES, name);
    }

    /// <summary>
    /// Readies the local side before a scene sends NetworkView calls: unless it joined another
    /// game as a client, this side is the server and answers RPCMode.Server calls itself.
    /// </summary>
    public static void initServer() {
        isServer = !Network.isClient;
    }
}
