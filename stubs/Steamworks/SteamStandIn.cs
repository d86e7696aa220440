// Host/test-side part of the Steamworks stand-in (not part of the Steamworks.NET API): the
// in-memory state behind the Steam* classes, for one run, and the calls tests use to set it up.
// The game never calls SteamStandIn. Ownership is switched with SteamApps.subscribedForTests.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamStandIn
    {
        /// <summary>The local user's id (what SteamUser.GetSteamID answers).</summary>
        public static readonly CSteamID LocalUser = new CSteamID(76561197960265729UL);
        /// <summary>What SteamFriends.GetPersonaName answers.</summary>
        public static string PersonaName = "Player";
        /// <summary>Other users' persona names, by Steam id (what SteamFriends.GetFriendPersonaName answers).</summary>
        public static readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
        /// <summary>What SteamUtils.GetAppID answers.</summary>
        public const uint AppId = 1000;
        /// <summary>Avatar image handle and size (the image is all zero RGBA).</summary>
        public const int AvatarImage = 1;
        public const uint AvatarSize = 32;

        class Entry { public ulong user; public int score; public long order; }
        class Board
        {
            public ulong id;
            public string name;
            public ELeaderboardSortMethod sort;
            public List<Entry> entries = new List<Entry>();
        }

        static readonly List<Board> boards = new List<Board>();
        static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        static readonly List<KeyValuePair<ulong, object>> pending = new List<KeyValuePair<ulong, object>>();
        static readonly Dictionary<ulong, ICallResult> waiting = new Dictionary<ulong, ICallResult>();
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static ulong nextId = 1;
        static long nextOrder = 1;

        // ---- test side ----

        /// <summary>Clears leaderboards, downloads, pending calls and achievements, and sets the
        /// game back to unpaid (SteamApps.subscribedForTests = false).</summary>
        public static void Reset()
        {
            boards.Clear();
            downloads.Clear();
            pending.Clear();
            waiting.Clear();
            achievements.Clear();
            Names.Clear();
            PersonaName = "Player";
            SteamApps.subscribedForTests = false;
        }

        /// <summary>Makes a leaderboard (or returns the existing one of that name).</summary>
        public static SteamLeaderboard_t AddLeaderboard(string name,
            ELeaderboardSortMethod sort = ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending)
        {
            return new SteamLeaderboard_t(FindOrMake(name, sort).id);
        }

        /// <summary>Sets a user's score on a leaderboard, making the leaderboard (descending) if
        /// needed. Use it for other users; it also works for LocalUser.</summary>
        public static void AddEntry(string leaderboardName, CSteamID user, int score)
        {
            Board b = FindOrMake(leaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending);
            Entry e = b.entries.Find(x => x.user == user.m_SteamID);
            if (e == null) { e = new Entry(); e.user = user.m_SteamID; b.entries.Add(e); }
            e.score = score;
            e.order = nextOrder++;
        }

        public static void AddEntry(string leaderboardName, ulong user, int score)
        {
            AddEntry(leaderboardName, new CSteamID(user), score);
        }

        /// <summary>A user's score on a leaderboard; false if the board or entry does not exist.</summary>
        public static bool TryGetScore(string leaderboardName, CSteamID user, out int score)
        {
            score = 0;
            Board b = boards.Find(x => x.name == leaderboardName);
            Entry e = b == null ? null : b.entries.Find(x => x.user == user.m_SteamID);
            if (e == null) return false;
            score = e.score;
            return true;
        }

        /// <summary>A user's global rank (1 is best), 0 if the user has no entry.</summary>
        public static int GetRank(string leaderboardName, CSteamID user)
        {
            Board b = boards.Find(x => x.name == leaderboardName);
            return b == null ? 0 : RankOf(b, user.m_SteamID);
        }

        // ---- used by the Steam* classes ----

        static Board FindOrMake(string name, ELeaderboardSortMethod sort)
        {
            Board b = boards.Find(x => x.name == name);
            if (b == null) {
                b = new Board();
                b.id = nextId++;
                b.name = name;
                b.sort = sort;
                boards.Add(b);
            }
            return b;
        }

        static Board ById(SteamLeaderboard_t h)
        {
            return boards.Find(x => x.id == h.m_SteamLeaderboard);
        }

        static bool Better(Board b, int score, int than)
        {
            return b.sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? score < than : score > than;
        }

        /// <summary>Entries best first; equal scores keep the order they were set in.</summary>
        static List<Entry> Ranked(Board b)
        {
            List<Entry> list = new List<Entry>(b.entries);
            list.Sort((x, y) => x.score == y.score ? x.order.CompareTo(y.order) : (Better(b, x.score, y.score) ? -1 : 1));
            return list;
        }

        static int RankOf(Board b, ulong user)
        {
            return Ranked(b).FindIndex(x => x.user == user) + 1;
        }

        static SteamAPICall_t Queue(object result)
        {
            ulong h = nextId++;
            pending.Add(new KeyValuePair<ulong, object>(h, result));
            return new SteamAPICall_t(h);
        }

        internal static void Register(ulong call, ICallResult cr) { waiting[call] = cr; }

        internal static void Unregister(ulong call, ICallResult cr)
        {
            ICallResult old;
            if (waiting.TryGetValue(call, out old) && old == cr)
                waiting.Remove(call);
        }

        /// <summary>Delivers the results queued before this call; results of calls made by the
        /// handlers wait for the next RunCallbacks. A result nobody waits for is dropped.</summary>
        internal static void RunCallbacks()
        {
            List<KeyValuePair<ulong, object>> now = new List<KeyValuePair<ulong, object>>(pending);
            pending.Clear();
            foreach (KeyValuePair<ulong, object> p in now) {
                ICallResult cr;
                if (waiting.TryGetValue(p.Key, out cr)) {
                    waiting.Remove(p.Key);
                    cr.Deliver(p.Value, false);
                }
            }
        }

        internal static SteamAPICall_t Find(string name, bool create, ELeaderboardSortMethod sort)
        {
            LeaderboardFindResult_t r = new LeaderboardFindResult_t();
            Board b = name == null ? null : (create ? FindOrMake(name, sort) : boards.Find(x => x.name == name));
            if (b != null) {
                r.m_hSteamLeaderboard = new SteamLeaderboard_t(b.id);
                r.m_bLeaderboardFound = 1;
            }
            return Queue(r);
        }

        internal static SteamAPICall_t Upload(SteamLeaderboard_t h, ELeaderboardUploadScoreMethod method, int score)
        {
            LeaderboardScoreUploaded_t r = new LeaderboardScoreUploaded_t();
            Board b = ById(h);
            if (b == null)
                return Queue(r);    // m_bSuccess = 0
            ulong me = LocalUser.m_SteamID;
            r.m_bSuccess = 1;
            Entry e = b.entries.Find(x => x.user == me);
            bool change = e == null || (method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                ? score != e.score : Better(b, score, e.score));
            if (change) {
                if (e == null) { e = new Entry(); e.user = me; b.entries.Add(e); }
                e.score = score;
                e.order = nextOrder++;
            }
            return Queue(r);
        }

        internal static SteamAPICall_t Download(SteamLeaderboard_t h, ELeaderboardDataRequest request, int start, int end)
        {
            LeaderboardScoresDownloaded_t r = new LeaderboardScoresDownloaded_t();
            List<LeaderboardEntry_t> got = new List<LeaderboardEntry_t>();
            Board b = ById(h);
            if (b != null) {
                List<Entry> ranked = Ranked(b);
                int mine = RankOf(b, LocalUser.m_SteamID);
                int from = 1, to = 0;   // ranks, inclusive
                if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal) {
                    from = start; to = end;
                } else if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && mine > 0) {
                    from = mine + start; to = mine + end;
                } else if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends && mine > 0) {
                    from = mine; to = mine;
                }
                for (int rank = System.Math.Max(from, 1); rank <= System.Math.Min(to, ranked.Count); rank++) {
                    LeaderboardEntry_t le = new LeaderboardEntry_t();
                    le.m_steamIDUser = new CSteamID(ranked[rank - 1].user);
                    le.m_nGlobalRank = rank;
                    le.m_nScore = ranked[rank - 1].score;
                    got.Add(le);
                }
            }
            ulong id = nextId++;
            downloads[id] = got.ToArray();
            r.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(id);
            r.m_cEntryCount = got.Count;
            return Queue(r);
        }

        internal static bool GetDownloaded(SteamLeaderboardEntries_t h, int index, out LeaderboardEntry_t entry)
        {
            entry = new LeaderboardEntry_t();
            LeaderboardEntry_t[] list;
            if (!downloads.TryGetValue(h.m_SteamLeaderboardEntries, out list) || index < 0 || index >= list.Length)
                return false;
            entry = list[index];
            return true;
        }

        internal static void SetAchievement(string name, bool achieved) { achievements[name] = achieved; }

        internal static bool GetAchievement(string name)
        {
            bool a;
            return achievements.TryGetValue(name, out a) && a;
        }

    }
}
