/*
 * Connects to Steam, looks up the "High scores" leaderboard and shows the scores around the player
 * as rows in a UI panel. Unity calls OnEnable before Start, so the CallResult handlers exist
 * before Start sends the first lookup. A successful lookup stores the leaderboard handle and sets
 * hasLeaderboard, then starts a download straight away. Each downloaded entry becomes a copy of
 * highScoreButton under highScorePanel. Uploads and downloads return false until a lookup has
 * succeeded, and Log echoes every message both to the console and to the output text.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

internal class CSteamLeaderboards : MonoBehaviour
{
    //Steam Leaderboard variables
    private SteamLeaderboard_t m_CurrentLeaderboard;
    public int m_nLeaderboardEntries;
    /// <summary>
    /// Holds at most 10 entries; OnDownloadScore caps the count with a literal 10, so a new size
    /// must change both places.
    /// </summary>
    public LeaderboardEntry_t[] m_leaderboardEntries = new LeaderboardEntry_t[10];
    public Text output;
    public GameObject highScoreButton;
    public GameObject highScorePanel;
    /// <summary>
    /// Set false whenever a lookup starts and true only when OnFindLeaderboard succeeds, so
    /// requests made while a lookup is pending are refused.
    /// </summary>
    private bool hasLeaderboard;
	// Use this for initialization
	void Start () {
        Log(Application.dataPath);
        if (!SteamAPI.Init())
            Log("Could not initialize Steam");


        Log("This app id =" + SteamUtils.GetAppID());

        FindLeaderboard("High scores");
    }
	// Update is called once per frame
	void Update ()
    {

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Back")) 
        {
            Transitions.GotoLevel("TitleScreen");
        }
    
    }
    /// <summary>
    /// Each CallResult is bound to an API call handle with Set, and its handler runs when Steam
    /// delivers that call's result.
    /// </summary>
    public CallResult<LeaderboardFindResult_t> m_callResultFindLeaderboard;
    public CallResult<LeaderboardScoreUploaded_t> m_callResultUploadScore;
    public CallResult<LeaderboardScoresDownloaded_t> m_callResultDownloadScore;
    void OnEnable()
    {
        if (!SteamManager.Initialized)
            return;

        m_callResultFindLeaderboard = CallResult<LeaderboardFindResult_t>.Create(OnFindLeaderboard);
        m_callResultUploadScore = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploadScore);

        m_callResultDownloadScore = CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloadScore);
        Log("CallResults initialzied");
    }

    public void FindLeaderboard(string pchLeaderboardName)
    {

        // Cleared first, so the handle from an earlier lookup is not used while the new one is
        // pending.
        hasLeaderboard = false;
        SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(pchLeaderboardName);
        m_callResultFindLeaderboard.Set(hSteamAPICall, OnFindLeaderboard);


    }
    public void FindOrCreateLeaderboard(string pchLeaderboardName)
    {
        hasLeaderboard = false;

        // The ascending sort and numeric display only matter if Steam has to create the
        // leaderboard.
        SteamAPICall_t hSteamAPICall = SteamUserStats.FindOrCreateLeaderboard(pchLeaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
        m_callResultFindLeaderboard.Set(hSteamAPICall, OnFindLeaderboard);

    }
    public void GetLeaderboard()
    {
        Log("Looking for Leaderboard");
        FindLeaderboard("High scores");
    }
    public void NewHighScore()
    {
        // The int overload of Random.Range excludes its maximum, so the test score falls between 1
        // and 99.
        if (!UploadScore(Random.Range(1, 100)))
            Log("No leaderboard found");
        else
            Log("Done");

    }
    public bool UploadScore(int score)
    {
        if (!hasLeaderboard)
            return false;

        // With KeepBest, Steam keeps the player's better score, and no detail data is sent (null,
        // 0).
        SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(m_CurrentLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);

        m_callResultUploadScore.Set(hSteamAPICall, OnUploadScore);
        return true;
    }
    
    public bool DownloadScores()
    {
        if (!hasLeaderboard)
            return false;
        SteamAPICall_t hSteamAPICall = SteamUserStats.DownloadLeaderboardEntries(
         m_CurrentLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -4, 5);
        m_callResultDownloadScore.Set(hSteamAPICall, OnDownloadScore);
        return true;
    }

    public void OnFindLeaderboard(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // m_bLeaderboardFound is a byte flag, and 0 means no leaderboard has that name.
        if ((pCallback.m_bLeaderboardFound == 0) || (bIOFailure))
        {
            Log("Leaderboard could not be found\n IO failure=" + bIOFailure);
            return;

        }
        Log("Found leaderboard");

        m_CurrentLeaderboard = pCallback.m_hSteamLeaderboard;
        hasLeaderboard = true;
        // Finding the leaderboard starts the download, so the panel fills without a further call.
        DownloadScores();

    }
    public void Log(string s)
    {
        Debug.Log(s + "\n");

        // Text is appended and never cleared, so the output shows the whole message history.
        output.text += s + "\n";

    }

    public void OnUploadScore(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
    {
        if ((pCallback.m_bSuccess == 0) || (bIOFailure))
        {
            Log("Score could not be uploaded to Steam");

        }
        else
            Log("Uploaded");
    }

    public void OnDownloadScore(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
    {
     
        if (!bIOFailure)
        { 
       
            // If 25 entries arrive, only 10 are read; if 3 arrive, 3 are read.
            m_nLeaderboardEntries = Mathf.Min(pCallback.m_cEntryCount, 10);
            // The rows of an earlier download are removed, so each download shows only its own.
            foreach (Transform row in highScorePanel.transform) Destroy(row.gameObject);
            for (int index = 0; index < m_nLeaderboardEntries; index++)
            {
                SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, index, out m_leaderboardEntries[index], null, 0);
                LeaderboardEntry_t l = m_leaderboardEntries[index];
                Log("Details:" + l.m_cDetails+" UGC:"+l.m_hUGC +" rank:"+ l.m_nGlobalRank+" score:"+ l.m_nScore+" user:"+ l.m_steamIDUser);
                // This loop runs exactly once, so each entry makes one row.
                for (int i = 0; i < 1; i++)
                {
                    GameObject b = Instantiate(highScoreButton);

                    string name = SteamFriends.GetFriendPersonaName(l.m_steamIDUser);
                    Globals.GetChild(b, "Score").GetComponent<Text>().text = string.Empty+l.m_nScore;
                    Globals.GetChild(b, "Name").GetComponent<Text>().text = string.Empty+name;
                    // Passing false keeps the prefab's local layout values, so the row fits into
                    // the panel rather than keeping its world position.
                    b.transform.SetParent(highScorePanel.transform, false);
                }
                
            }
        }
    }

}
