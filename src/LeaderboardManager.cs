/*
 * Works with one Steam leaderboard. When Steam is initialized at enable time, it asks Steam to
 * find the board by name. The reply stores the board handle in a static field, and every download,
 * upload and entry count then uses that handle. Each request returns a SteamAPICall_t that is
 * bound to a stored CallResult, which later passes the reply to the delegate the caller supplied.
 * Paging for the global view uses currentPage and entriesPerPage, and callers change currentPage
 * before asking for the next download.
 */
using UnityEngine;
using Steamworks;

public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager Instance { get; private set; }

    private const string s_leaderboardName = "Highscores";
    /// <summary>
    /// The CallResult objects are kept as fields so they stay alive until Steam answers the
    /// asynchronous call bound to them.
    /// </summary>
    private static CallResult<LeaderboardFindResult_t> m_findResult 
        = new CallResult<LeaderboardFindResult_t>(null);
    private static CallResult<LeaderboardScoresDownloaded_t> m_downloadedResults 
        = new CallResult<LeaderboardScoresDownloaded_t>(null);
    private static CallResult<LeaderboardScoresDownloaded_t> m_downloadedOwnEntry 
        = new CallResult<LeaderboardScoresDownloaded_t>(null);
    private static CallResult<LeaderboardScoreUploaded_t> m_uploadedResults
        = new CallResult<LeaderboardScoreUploaded_t>(null);

    public int currentPage = 1;
    private int entriesPerPage = 10;

    /// <summary>
    /// Stays zero until OnLeaderboardFindResult runs, so calls made before the find completes use a
    /// zero handle.
    /// </summary>
    private static SteamLeaderboard_t currentLeaderboard;
    public ELeaderboardDataRequest currentActiveLeaderboardType;

    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (this != Instance)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this);

        if (SteamManager.Initialized)
        {
            Debug.Log(SteamFriends.GetPersonaName());
            SteamAPICall_t handle = SteamUserStats.FindLeaderboard(s_leaderboardName);
            m_findResult.Set(handle, OnLeaderboardFindResult);
        }
    }

    public void GetLeaderboard(CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate callbackFunction, ELeaderboardDataRequest type)
    {
        currentActiveLeaderboardType = type;
        // For request types other than global, the fixed range 0 to 109 is sent.
        int startingPosition = 0;
        int endingPosition = 109;
        // Global ranks start at 1, so for page 3 with 10 per page the range is ranks 21 to 30.
        if (currentActiveLeaderboardType == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
        {
            startingPosition = ((currentPage - 1) * entriesPerPage) + 1;

            endingPosition = currentPage * entriesPerPage;
        }

        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(currentLeaderboard, 
            type, startingPosition,
            endingPosition);
        m_downloadedResults.Set(handle, callbackFunction);
    }

    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        // Every later call in this class reads this static handle.
        currentLeaderboard = pCallback.m_hSteamLeaderboard;
    }

    public void PushLeaderboard(CallResult<LeaderboardScoreUploaded_t>.APIDispatchDelegate callbackFunction, int score) 
    {
        // Drops the upload when the find has not stored a handle yet; the callback is then never
        // called.
        if(currentLeaderboard == (SteamLeaderboard_t)0ul)
        {
            Debug.Log("Opzouten");
            return;
        }
        // KeepBest makes Steam keep the better of the stored score and the new one; no detail
        // values are sent (null, 0).
        SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(currentLeaderboard,
            ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
        m_uploadedResults.Set(handle, callbackFunction);
    }

    public void GetOwnEntry(CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate callbackFunction)
    {
        // A one-element array with the local user's Steam ID, so the download holds only this
        // player's entry.
        CSteamID[] entries = new CSteamID[1];
        entries[0] = SteamUser.GetSteamID();
        SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntriesForUsers(currentLeaderboard, entries, entries.Length);
        m_downloadedOwnEntry.Set(handle, callbackFunction);
    }

    /// <summary>
    /// For example, 25 entries and page 1 give "Page 1/3".
    /// </summary>
    public string GetPagesText()
    {
        return "Page " + currentPage + "/" + Mathf.CeilToInt(GetMaxPages());
    }

    public int GetMaxPages()
    {
        // 25 entries over 10 per page is 2.5, rounded up to 3; with no entries the result is 0,
        // giving "Page 1/0".
        int amountOfEntries = SteamUserStats.GetLeaderboardEntryCount(currentLeaderboard);
        return  Mathf.CeilToInt((float) amountOfEntries / (float) entriesPerPage);
    }
}
