// Stand-in for the Steamworks.NET API classes the game calls (SteamAPI, SteamApps, SteamUser,
// SteamFriends, SteamUtils, SteamUserStats). There is no Steam client: everything is answered
// from memory for the run (see SteamStandIn). Leaderboard calls return a SteamAPICall_t at once
// and their result reaches the CallResult set for it on the next SteamAPI.RunCallbacks.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() { return true; }

        /// <summary>Never asks for a relaunch.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }

        public static void RunCallbacks() { SteamStandIn.RunCallbacks(); }
    }

    public static class SteamApps
    {
        /// <summary>
        /// Test-only switch: false (unpaid) by default. Only test code may set it; nothing the
        /// game runs changes it.
        /// </summary>
        public static bool subscribedForTests = false;

        public static bool BIsSubscribed() { return subscribedForTests; }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return SteamStandIn.LocalUser; }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return SteamStandIn.PersonaName; }

        /// <summary>The local user's persona name, or the name set for another user (empty if none).</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            string name;
            if (steamIDFriend.m_SteamID == SteamStandIn.LocalUser.m_SteamID) return SteamStandIn.PersonaName;
            return SteamStandIn.Names.TryGetValue(steamIDFriend.m_SteamID, out name) ? name : string.Empty;
        }

        /// <summary>Every user has the same blank avatar image.</summary>
        public static int GetMediumFriendAvatar(CSteamID steamIDFriend) { return SteamStandIn.AvatarImage; }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(SteamStandIn.AppId); }

        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            bool ok = iImage == SteamStandIn.AvatarImage;
            pnWidth = ok ? SteamStandIn.AvatarSize : 0;
            pnHeight = pnWidth;
            return ok;
        }

        /// <summary>Fills the buffer with zero RGBA (transparent black).</summary>
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            int size = (int)(SteamStandIn.AvatarSize * SteamStandIn.AvatarSize * 4);
            if (iImage != SteamStandIn.AvatarImage || pubDest == null || nDestBufferSize < size || pubDest.Length < size)
                return false;
            System.Array.Clear(pubDest, 0, size);
            return true;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>An unknown name gives m_bLeaderboardFound = 0.</summary>
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return SteamStandIn.Find(pchLeaderboardName, false, ELeaderboardSortMethod.k_ELeaderboardSortMethodNone);
        }

        /// <summary>The sort method only applies when the leaderboard is created here.</summary>
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            return SteamStandIn.Find(pchLeaderboardName, true, eLeaderboardSortMethod);
        }

        /// <summary>
        /// KeepBest keeps the better score (higher, or lower on an ascending leaderboard);
        /// ForceUpdate always replaces it. Score details are ignored.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            return SteamStandIn.Upload(hSteamLeaderboard, eLeaderboardUploadScoreMethod, nScore);
        }

        /// <summary>
        /// Global: ranks nRangeStart..nRangeEnd. GlobalAroundUser: the user's rank plus
        /// nRangeStart..nRangeEnd (none if the user has no entry). Friends: the user's own entry.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            return SteamStandIn.Download(hSteamLeaderboard, eLeaderboardDataRequest, nRangeStart, nRangeEnd);
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            return SteamStandIn.GetDownloaded(hSteamLeaderboardEntries, index, out pLeaderboardEntry);
        }

        public static bool SetAchievement(string pchName)
        {
            if (pchName == null) return false;
            SteamStandIn.SetAchievement(pchName, true);
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (pchName == null) return false;
            SteamStandIn.SetAchievement(pchName, false);
            return true;
        }

        /// <summary>An achievement never set reads as not achieved.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && SteamStandIn.GetAchievement(pchName);
            return pchName != null;
        }

        /// <summary>The achievements are kept in memory as they are set; there is nothing more to send.</summary>
        public static bool StoreStats()
        {
            return true;
        }
    }
}
