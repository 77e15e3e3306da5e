// Plain stand-in for Steam (Steamworks.NET's API), written for this project: there is no Steam
// client, overlay or server. Leaderboards are kept in one file under the data folder
// (Leaderboards.txt: board, user name and score, tab-separated, one entry a line) and every call
// answers at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Steam is always "up" in the stand-in.</summary>
public static class SteamManager {
    /// <summary>
    /// Fixed to true, whereas the SteamManager of the Steamworks.NET examples reports true only
    /// after SteamAPI.Init has succeeded.
    /// </summary>
    public static bool Initialized { get { return true; } }
}

namespace Steamworks {
    public enum ELeaderboardDataRequest {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2,
        k_ELeaderboardDataRequestUsers = 3
    }

    public enum ELeaderboardUploadScoreMethod {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2
    }

    public struct SteamAPICall_t {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public override string ToString() { return m_SteamAPICall.ToString(); }
    }

    public struct SteamLeaderboardEntries_t {
        public ulong m_SteamLeaderboardEntries;
        public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
        public override string ToString() { return m_SteamLeaderboardEntries.ToString(); }
    }

    public struct SteamLeaderboard_t : IEquatable<SteamLeaderboard_t> {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
        public static explicit operator SteamLeaderboard_t(ulong value) { return new SteamLeaderboard_t(value); }
        public static explicit operator ulong(SteamLeaderboard_t that) { return that.m_SteamLeaderboard; }
        public static bool operator ==(SteamLeaderboard_t x, SteamLeaderboard_t y) { return x.m_SteamLeaderboard == y.m_SteamLeaderboard; }
        public static bool operator !=(SteamLeaderboard_t x, SteamLeaderboard_t y) { return !(x == y); }
        public bool Equals(SteamLeaderboard_t other) { return this == other; }
        public override bool Equals(object other) { return other is SteamLeaderboard_t && this == (SteamLeaderboard_t)other; }
        public override int GetHashCode() { return m_SteamLeaderboard.GetHashCode(); }
        public override string ToString() { return m_SteamLeaderboard.ToString(); }
    }

    public struct CSteamID : IEquatable<CSteamID> {
        public ulong m_SteamID;
        public CSteamID(ulong value) { m_SteamID = value; }
        public static explicit operator CSteamID(ulong value) { return new CSteamID(value); }
        public static explicit operator ulong(CSteamID that) { return that.m_SteamID; }
        public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
        public static bool operator !=(CSteamID x, CSteamID y) { return !(x == y); }
        public bool Equals(CSteamID other) { return this == other; }
        public override bool Equals(object other) { return other is CSteamID && this == (CSteamID)other; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct LeaderboardFindResult_t {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardScoreUploaded_t {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }

    public struct LeaderboardEntry_t {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }

    public struct GameOverlayActivated_t {
        public byte m_bActive;
    }

    /// <summary>One pending answer per SteamAPICall_t; Set hands it over at once (no network).</summary>
    public sealed class CallResult<T> {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate m_Func;

        public CallResult(APIDispatchDelegate func = null) { m_Func = func; }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) {
            if (func != null) {
                m_Func = func;
            }
            object result;
            if (!SteamStandIn.TakeResult(hAPICall, out result) || !(result is T)) {
                return; // an invalid or already answered call never completes
            }
            if (m_Func != null) {
                // bIOFailure is always false here, whereas Steamworks.NET passes true when the
                // call failed in IO.
                m_Func((T)result, false);
            }
        }
    }

    public sealed class Callback<T> {
        public delegate void DispatchDelegate(T param);

        // Registrations stay for the program's life (Reset keeps them), as Steamworks.NET keeps them until disposed.
        internal static readonly List<Callback<T>> Registered = new List<Callback<T>>();
        private readonly DispatchDelegate m_Func;

        private Callback(DispatchDelegate func) { m_Func = func; }

        public static Callback<T> Create(DispatchDelegate func) {
            Callback<T> callback = new Callback<T>(func);
            Registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param) {
            foreach (Callback<T> callback in Registered.ToArray()) {
                if (callback.m_Func != null) {
                    callback.m_Func(param);
                }
            }
        }
    }

    public static class SteamFriends {
        /// <summary>
        /// Gives the operating system's user name, whereas Steam gives the signed-in account's
        /// profile name.
        /// </summary>
        public static string GetPersonaName() { return SteamStandIn.UserName; }

        public static string GetFriendPersonaName(CSteamID steamIDFriend) {
            string name;
            return SteamStandIn.Names.TryGetValue(steamIDFriend.m_SteamID, out name) ? name : "[unknown]";
        }
    }

    public static class SteamUser {
        /// <summary>
        /// A fixed id, the same on every machine, whereas Steam gives the signed-in account's own
        /// id.
        /// </summary>
        public static CSteamID GetSteamID() { return SteamStandIn.UserId; }
    }

    public static class SteamUserStats {
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName) {
            // Always reports the board as found, creating it when the name is new, whereas Steam's
            // FindLeaderboard reports m_bLeaderboardFound 0 for an unknown name and only
            // FindOrCreateLeaderboard creates a board.
            return SteamStandIn.Answer(new LeaderboardFindResult_t {
                m_hSteamLeaderboard = SteamStandIn.FindOrCreateBoard(pchLeaderboardName),
                m_bLeaderboardFound = 1
            });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) {
            // The score details are ignored and never stored, whereas Steam keeps them with the
            // entry.
            return SteamStandIn.Answer(SteamStandIn.Upload(hSteamLeaderboard, SteamStandIn.UserId, eLeaderboardUploadScoreMethod, nScore));
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard,
            ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) {
            List<SteamStandIn.Entry> ranked = SteamStandIn.Ranked(hSteamLeaderboard);
            // A GlobalAroundUser or Users request keeps this empty range and downloads no rows.
            // Steam gives GlobalAroundUser the entries from nRangeStart to nRangeEnd relative to
            // the user's rank, so -4 and 5 give four entries above the user and five below.
            int first = 1, last = 0; // ranks, inclusive
            switch (eLeaderboardDataRequest) {
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                    first = nRangeStart;
                    last = nRangeEnd;
                    break;
                case ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                    // The user has no friends here, so only the user's own entry (range ignored).
                    return SteamStandIn.Download(hSteamLeaderboard, ranked.Where(e => e.User == SteamStandIn.UserId));
            }
            first = Math.Max(first, 1);
            last = Math.Min(last, ranked.Count);
            IEnumerable<SteamStandIn.Entry> rows = last >= first ? ranked.GetRange(first - 1, last - first + 1) : new List<SteamStandIn.Entry>();
            return SteamStandIn.Download(hSteamLeaderboard, rows);
        }

        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers) {
            HashSet<CSteamID> users = new HashSet<CSteamID>((prgUsers ?? new CSteamID[0]).Take(cUsers));
            return SteamStandIn.Download(hSteamLeaderboard, SteamStandIn.Ranked(hSteamLeaderboard).Where(e => users.Contains(e.User)));
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard) {
            return SteamStandIn.Ranked(hSteamLeaderboard).Count;
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index,
            out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax) {
            pLeaderboardEntry = default(LeaderboardEntry_t);
            SteamStandIn.Entry[] rows;
            if (!SteamStandIn.Downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows)
                || index < 0 || index >= rows.Length) {
                return false;
            }
            SteamStandIn.Entry row = rows[index];
            // m_cDetails stays 0 and pDetails is left untouched, whereas Steam copies up to
            // cDetailsMax stored details into pDetails.
            pLeaderboardEntry = new LeaderboardEntry_t {
                m_steamIDUser = row.User, m_nGlobalRank = row.Rank, m_nScore = row.Score
            };
            return true;
        }
    }

    /// <summary>
    /// Not part of Steam's API: controls for the game's start program and tests, and the state
    /// behind the stand-in.
    /// </summary>
    public static class SteamStandIn {
        internal sealed class Entry {
            public CSteamID User;
            public int Score;
            public long Order; // when the score was set; earlier wins a tie
            public int Rank;   // filled in on download
        }

        private const ulong FirstAccountId = 76561197960265729UL; // first individual Steam id

        internal static readonly string UserName = Environment.UserName;
        internal static readonly CSteamID UserId = new CSteamID(FirstAccountId);
        internal static readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();
        internal static readonly Dictionary<ulong, Entry[]> Downloads = new Dictionary<ulong, Entry[]>();
        private static readonly List<string> BoardNames = new List<string>();            // handle = index + 1
        private static readonly List<Dictionary<CSteamID, Entry>> Boards = new List<Dictionary<CSteamID, Entry>>();
        private static readonly Dictionary<ulong, object> Results = new Dictionary<ulong, object>();
        private static ulong s_lastHandle;
        private static long s_order;

        static SteamStandIn() {
            Reset();
        }

        /// <summary>Sends GameOverlayActivated_t to every Callback&lt;GameOverlayActivated_t&gt;.</summary>
        public static void SetOverlay(bool active) {
            Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
        }

        private static string Store => Path.Combine(Application.dataPath, "Leaderboards.txt");

        /// <summary>
        /// Forgets all boards, pending results and users other than the signed-in one, as a new
        /// program start does; a board is read again from the file when next found.
        /// </summary>
        public static void Reset() {
            BoardNames.Clear();
            Boards.Clear();
            Results.Clear();
            Downloads.Clear();
            Names.Clear();
            Names[UserId.m_SteamID] = UserName;
        }

        private static CSteamID IdOf(string userName) {
            foreach (KeyValuePair<ulong, string> pair in Names) {
                if (pair.Value == userName) {
                    return new CSteamID(pair.Key);
                }
            }
            CSteamID id = new CSteamID(Names.Keys.Max() + 1);
            Names[id.m_SteamID] = userName;
            return id;
        }

        internal static SteamLeaderboard_t FindOrCreateBoard(string name) {
            int index = BoardNames.IndexOf(name);
            if (index < 0) {
                BoardNames.Add(name);
                Dictionary<CSteamID, Entry> board = new Dictionary<CSteamID, Entry>();
                Boards.Add(board);
                index = BoardNames.Count - 1;
                foreach (string[] line in Lines().Where(l => l[0] == name)) {
                    CSteamID user = IdOf(line[1]);
                    board[user] = new Entry { User = user, Score = int.Parse(line[2]), Order = ++s_order };
                }
            }
            return new SteamLeaderboard_t((ulong)index + 1);
        }

        private static IEnumerable<string[]> Lines() {
            return File.Exists(Store) ? File.ReadAllLines(Store).Select(l => l.Split('\t')).Where(l => l.Length == 3) : new string[0][];
        }

        /// <summary>Writes the board's entries in the order they were set, with the file's other boards.</summary>
        private static void Save(string name, Dictionary<CSteamID, Entry> board) {
            Directory.CreateDirectory(Application.dataPath);
            File.WriteAllLines(Store, Lines().Where(l => l[0] != name).Select(l => string.Join("\t", l))
                .Concat(board.Values.OrderBy(e => e.Order).Select(e => name + "\t" + Names[e.User.m_SteamID] + "\t" + e.Score)));
        }

        private static Dictionary<CSteamID, Entry> Board(SteamLeaderboard_t handle) {
            ulong h = handle.m_SteamLeaderboard;
            return h >= 1 && h <= (ulong)Boards.Count ? Boards[(int)(h - 1)] : null;
        }

        /// <summary>Entries of a board, lowest score (fastest time) first, with ranks from 1.</summary>
        internal static List<Entry> Ranked(SteamLeaderboard_t handle) {
            Dictionary<CSteamID, Entry> board = Board(handle);
            if (board == null) {
                return new List<Entry>();
            }
            // Always ranks lowest first, whereas a Steam board sorts by the method it was created
            // with, so a board created descending would rank in reverse here.
            List<Entry> ranked = board.Values.OrderBy(e => e.Score).ThenBy(e => e.Order).ToList();
            for (int i = 0; i < ranked.Count; i++) {
                ranked[i].Rank = i + 1;
            }
            return ranked;
        }

        internal static LeaderboardScoreUploaded_t Upload(SteamLeaderboard_t handle, CSteamID user,
            ELeaderboardUploadScoreMethod method, int score) {
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = handle, m_nScore = score };
            Dictionary<CSteamID, Entry> board = Board(handle);
            if (board == null) {
                return result; // m_bSuccess 0
            }
            Entry entry;
            bool had = board.TryGetValue(user, out entry);
            result.m_nGlobalRankPrevious = had ? Ranked(handle).IndexOf(entry) + 1 : 0;
            // Anything but ForceUpdate keeps the best (lowest) score.
            bool replace = !had || (method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate
                ? score != entry.Score : score < entry.Score);
            if (replace) {
                board[user] = new Entry { User = user, Score = score, Order = ++s_order };
                Save(BoardNames[(int)handle.m_SteamLeaderboard - 1], board);
            }
            result.m_bSuccess = 1;
            result.m_bScoreChanged = (byte)(replace ? 1 : 0);
            result.m_nGlobalRankNew = Ranked(handle).IndexOf(board[user]) + 1;
            return result;
        }

        internal static SteamAPICall_t Download(SteamLeaderboard_t handle, IEnumerable<Entry> rows) {
            // A snapshot, so later uploads do not change what was downloaded.
            Entry[] snapshot = rows.Select(e => new Entry { User = e.User, Score = e.Score, Order = e.Order, Rank = e.Rank }).ToArray();
            ulong entriesHandle = ++s_lastHandle;
            Downloads[entriesHandle] = snapshot;
            return Answer(new LeaderboardScoresDownloaded_t {
                m_hSteamLeaderboard = handle,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(entriesHandle),
                m_cEntryCount = snapshot.Length
            });
        }

        internal static SteamAPICall_t Answer(object result) {
            SteamAPICall_t call = new SteamAPICall_t(++s_lastHandle);
            Results[call.m_SteamAPICall] = result;
            return call;
        }

        internal static bool TakeResult(SteamAPICall_t call, out object result) {
            if (Results.TryGetValue(call.m_SteamAPICall, out result)) {
                Results.Remove(call.m_SteamAPICall);
                return true;
            }
            return false;
        }
    }
}
