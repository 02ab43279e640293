/*
 * Implements IPlatform on top of Steamworks.NET. Init starts the Steam API, checks ownership,
 * registers the stat and persona callbacks and creates the call-result lists. Only after Init sets
 * initialized does Update pump SteamAPI.RunCallbacks each frame. Leaderboard reads and writes run
 * as coroutines: each issues an asynchronous Steam call, attaches a CallResult whose lambda sets a
 * local flag, and polls that flag once per frame, and Update later drops finished CallResults from
 * their lists. Cloud saves and loads go through SteamRemoteStorage inside coroutines that never
 * yield a frame, so each one finishes within its StartCoroutine call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Steamworks;

#pragma warning disable 649

public class PlatformSteam : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Bundles the arguments of DownloadScores into one object, because StartCoroutine by method
    /// name passes only a single parameter to DownloadScoresInternal.
    /// </summary>
    class DownloadScoresParms
    {
        public int startIndex;
        public int endIndex;
        public LeaderboardFilter filter;
        public Action<List<Hashtable>> onComplete;
        public Action<string> OnFail;
    }

#region Constants

    /// <summary>
    /// Passed as the app id to SteamAPI.RestartAppIfNecessary in Init. Outside the editor, if Steam
    /// asks to relaunch the game through itself, the process quits.
    /// </summary>
    const uint APP_ID_GAME = 576500;

#endregion

    private Dictionary<string, string> DLC_MAP = new Dictionary<string, string>();
    private int numDLCUnlocked;

#region Variables

    private bool initialized = false;
    private bool testedLocalImport = false;
    /// <summary>
    /// Appended by GetDailySuffix; at its default of 0 the suffix reads "_daily0".
    /// </summary>
    int currentDailyLeaderboardIndex;

#region Steamworks variables

    /// <summary>
    /// Read only by GetLeaderboardEntryCount, which reports 0 while this is null.
    /// </summary>
    LeaderboardScoresDownloaded_t? leaderboardScores;

    /// <summary>
    /// Callback handles are kept in fields so the registrations made in Init stay referenced for
    /// the life of this component. Only the stats, achievement and persona handlers are created
    /// there.
    /// </summary>
    Callback<GameOverlayActivated_t> _GameOverlayActivated;
    Callback<UserStatsReceived_t> _UserStatsReceived;
    Callback<UserStatsStored_t> _UserStatsStored;
    Callback<UserAchievementStored_t> _UserAchievementsStored;
    Callback<PersonaStateChange_t> _PersonaStateChanged;
    Callback<RemoteStoragePublishedFileSubscribed_t> _PublishedFileSubscribed;
    Callback<RemoteStoragePublishedFileUnsubscribed_t> _PublishedFileUnsubscribed;
    Callback<DlcInstalled_t> _DLCInstalled;

    /// <summary>
    /// Each pending CallResult is added to the matching list so it stays referenced until Steam
    /// delivers its result, after which Update removes those no longer active. All of these lists
    /// are null until Init succeeds.
    /// </summary>
    List<CallResult<LeaderboardFindResult_t>> leaderboardResults;
    List<CallResult<RemoteStorageDownloadUGCResult_t>> downloadResults;
    List<CallResult<LeaderboardScoresDownloaded_t>> scoresDownloadedResults;
    List<CallResult<LeaderboardScoreUploaded_t>> scoreUploadedResults;
    List<CallResult<RemoteStorageGetPublishedFileDetailsResult_t>> publishedGetFileDetailsResults;
    List<CallResult<RemoteStorageUnsubscribePublishedFileResult_t>> unsubResults;
    List<CallResult<RemoteStorageFileShareResult_t>> shareResults;
    List<CallResult<RemoteStorageEnumerateUserPublishedFilesResult_t>> enumResults;
    List<CallResult<RemoteStorageUpdatePublishedFileResult_t>> updateFileResults;
    List<CallResult<RemoteStoragePublishFileResult_t>> publishFileResults;
    List<CallResult<SteamUGCQueryCompleted_t>> ugcResults;
    /// <summary>
    /// Holds the warning-hook delegate so it stays referenced while Steam's native side can still
    /// call it.
    /// </summary>
    SteamAPIWarningMessageHook_t m_steamAPIWarningMessageHook;
#endregion

#endregion

#region Base Functions

    /// <summary>
    /// Runs each frame. RunCallbacks is where Steam dispatches both the registered Callbacks and
    /// the CallResult lambdas that the leaderboard coroutines poll for, so without it those
    /// coroutines never finish. The initialized guard also keeps the cleanup away from the lists,
    /// which are null until Init succeeds.
    /// </summary>
    void Update()
    {
        if (initialized)
        {
            SteamAPI.RunCallbacks();

            // Some Unity mono bugfuckedness is preventing garbage collection of these results.
            // This is a workaround which gets called when the object is updated.
            CleanupCallResults(ref leaderboardResults);
            CleanupCallResults(ref downloadResults);
            CleanupCallResults(ref scoresDownloadedResults);
            CleanupCallResults(ref scoreUploadedResults);
            CleanupCallResults(ref publishedGetFileDetailsResults);
            CleanupCallResults(ref unsubResults);
            CleanupCallResults(ref shareResults);
            CleanupCallResults(ref enumResults);
            CleanupCallResults(ref updateFileResults);
            CleanupCallResults(ref publishFileResults);
            CleanupCallResults(ref ugcResults);
        }
    }

    /// <summary>
    /// Walks the list from the end so that removing item i does not shift the items still to be
    /// visited. IsActive is false once no call is pending on the CallResult, for example after its
    /// lambda has run.
    /// </summary>
    private void CleanupCallResults<T>(ref List<CallResult<T>> list)
    {
        for (int i = list.Count - 1; i >= 0; --i)
        {
            CallResult<T> callResult = list[i];
            if (!callResult.IsActive())
            {
                list.Remove(callResult);
            }
        }
    }

#endregion

#region IPlaform API

    // Initialize steam, testing for ownership if possible. Once this function completes, the IsInitialized() should be true.
    public void Init()
    {
        Debug.Log("Initializing Steam Platform...");

        // Re-run Unity executable through Steam if it needs to.
        if (!Application.isEditor && SteamAPI.RestartAppIfNecessary((AppId_t)APP_ID_GAME))
        {
            // Reached when Steam asks to relaunch the game through the Steam client. The editor
            // skips this check, so play mode is never quit here.
            Debug.Log("Restarting due to Steam restart..");
            Application.Quit();
        }
        else
        {
            // Normal Steam Init, which is nice because it detects and emits info about all moving parts.
            if (SteamAPI.InitSafe())
            {
                Debug.Log("Steam initialized successfully.");

                // Ownership gate: if the logged-in account does not own the app, the game quits
                // before initialized is set, so Update never pumps callbacks.
                if (!SteamApps.BIsSubscribed())
                {
                    Debug.LogError("Couldnt' verify ownership of game - exiting.");
                    Application.Quit();
                    return;
                }
                // Set before the rest of setup, but Init runs synchronously on the main thread, so
                // Update cannot see true while the lists below are still null.
                initialized = true;
                // Keeps this component, and the coroutines it runs, alive across scene loads.
                DontDestroyOnLoad(this);

                // Registers handlers for the stat download, stat store, achievement store and
                // persona change events, which RunCallbacks in Update invokes.
                _UserStatsReceived = Callback<UserStatsReceived_t>.Create(this.UserStatsReceived);
                _UserStatsStored = Callback<UserStatsStored_t>.Create(this.UserStatsStored);
                _UserAchievementsStored = Callback<UserAchievementStored_t>.Create(this.OnAchievementStored);
                _PersonaStateChanged = Callback<PersonaStateChange_t>.Create(this.OnPersonaStateChanged);

                // Both version checks only log; initialization carries on even if the
                // Steamworks.NET build or the native binaries do not match.
                if (!Packsize.Test())
                {
                    Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run on this platform.");
                }

                if (!DllCheck.Test())
                {
                    Debug.LogError("[Steamworks.NET] DllCheck Test returned false, one or more of the binaries seems to be the wrong version");
                }

                leaderboardResults = new List<CallResult<LeaderboardFindResult_t>>();
                downloadResults = new List<CallResult<RemoteStorageDownloadUGCResult_t>>();
                scoresDownloadedResults = new List<CallResult<LeaderboardScoresDownloaded_t>>();
                scoreUploadedResults = new List<CallResult<LeaderboardScoreUploaded_t>>();
                publishedGetFileDetailsResults = new List<CallResult<RemoteStorageGetPublishedFileDetailsResult_t>>();
                unsubResults = new List<CallResult<RemoteStorageUnsubscribePublishedFileResult_t>>();
                shareResults = new List<CallResult<RemoteStorageFileShareResult_t>>();
                enumResults = new List<CallResult<RemoteStorageEnumerateUserPublishedFilesResult_t>>();
                updateFileResults = new List<CallResult<RemoteStorageUpdatePublishedFileResult_t>>();
                publishFileResults = new List<CallResult<RemoteStoragePublishFileResult_t>>();
                ugcResults = new List<CallResult<SteamUGCQueryCompleted_t>>();
                // Routes Steam's warning messages to SteamAPIWarningDebug; the delegate is kept in
                // a field for as long as Steam holds the hook.
                m_steamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIWarningDebug);
                SteamClient.SetWarningMessageHook(m_steamAPIWarningMessageHook);
            }
            else
            {
                Debug.LogError("Steamworks Initialization failed! Quitting...");
                // Leaves every call-result list null; methods guarded by initialized return early,
                // and Update does nothing.
                initialized = false;
            }
        }
    }

    /// <summary>
    /// Debug output function for the SetWarningMessageHook function.
    /// Will log out steam function deprecation errors, etc.
    /// </summary>
    private void SteamAPIWarningDebug(int severity, System.Text.StringBuilder message)
    {
        Debug.LogWarning("Severity: " + severity + ", MSG: " + message);
    }

    // Test to see if the player is signed into the platform
    public bool? IsSignedIn()
    {
        return true;
    }

    public bool IsSignedInAndConnected()
    {
        // Compares the nullable result to true, so a null sign-in state counts as not signed in.
        return IsSignedIn() == true;
    }

    // Sign in to the platform (if it requires it - this usually covers connection to the "network", rather than the login itself)
    public IEnumerator SignIn()
    {
        // Yields nothing, so a caller that does yield return on this coroutine continues
        // immediately.
        yield break;
    }

    public void SignOut()
    {
    }

    // Test to see if the Platform has been initialized
    public bool IsInitialized()
    {
        return initialized;
    }

    // Shutdown the platform stuff.
    public void Shutdown()
    {
        // Exceptions from SteamAPI.Shutdown are logged rather than rethrown, and the closing log
        // line is written either way.
        try
        {
            Debug.Log("Shutting down Steamworks...");
            SteamAPI.Shutdown();
        }
        catch (Exception e)
        {
            Debug.Log("Steam shutdown exception: " + e.Message);
        }
        Debug.Log("Finished Steamworks shutdown.");
    }

    // Do we support the "workshop" - if not, the workshop should do nothing
    public bool SupportsWorkshop()
    {
        return true;
    }

    // Does the platform support a direct news feed?
    public bool SupportsLatestNews()
    {
        return true;
    }

    // Do we support the "presence" stuffos?
    public bool SupportsRichPresence()
    {
        return false;
    }

    // Set the given presence data, if the platform supports it.
    public IEnumerator SetPresence(string presence)
    {
        yield break;
    }

    // Did we test to see if the user can import local items?
    public bool TestedLocalImport()
    {
        return testedLocalImport;
    }

    // Begin downloading leaderboards. On success, calls the completion function with a list of hashes.
    // The hashes contain username, rank, avatar and score.
    // If an error occurs it calls the error function with a short summary. 
    // Note that score and avatar can be null. This is (so far) true for all platforms.
    public void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, Action<List<Hashtable>> OnComplete, Action<string> OnFail)
    {
        DownloadScoresParms parms = new DownloadScoresParms
        {
            startIndex = startIndex,
            endIndex = endIndex,
            filter = filter,
            onComplete = OnComplete,
            OnFail = OnFail
        };
        // StopCoroutine by string only stops coroutines that were started by string, and the start
        // below uses the same name form. Any earlier download started here is therefore abandoned
        // without invoking either of its callbacks, so only the latest caller hears back.
        StopCoroutine("DownloadScoresInternal"); // stop previous one..
        StartCoroutine("DownloadScoresInternal", parms);
    }

    // Internal Scores downloader 
    private IEnumerator DownloadScoresInternal(DownloadScoresParms parms)
    {
        int startIndex = parms.startIndex;
        int endIndex = parms.endIndex;
        LeaderboardFilter filter = parms.filter;
        Action<List<Hashtable>> OnComplete = parms.onComplete;
        Action<string> OnFail = parms.OnFail;

        // Every leaderboard operation here targets the single fixed name returned by
        // GetLeaderboardName.
        string leaderboardName = GetLeaderboardName();

        // First, find out what the current leaderboard number is.
        bool completed = false;
        SteamLeaderboard_t? leaderboardHandle = null;
        // FindLeaderboard only returns a call handle; the answer arrives later, when RunCallbacks
        // in Update fires the CallResult's lambda.
        SteamAPICall_t findLeaderboardHandle = SteamUserStats.FindLeaderboard(leaderboardName);

        CallResult<LeaderboardFindResult_t> findresult = CallResult<LeaderboardFindResult_t>.Create((pCallback, bIOFailure) =>
        {
            // m_bLeaderboardFound is 0 when no board has that name, which leaves leaderboardHandle
            // null.
            if (pCallback.m_bLeaderboardFound != 0)
            {
                leaderboardHandle = pCallback.m_hSteamLeaderboard;
            }
            completed = true;
        });
        findresult.Set(findLeaderboardHandle);
        leaderboardResults.Add(findresult);

        // Polls once per frame. This wait has no timeout, so it depends on Steam eventually
        // answering the find request.
        while (!completed)
            yield return null;

        if (leaderboardHandle == null)
        {
            Debug.LogWarning("Could not find leaderboardHandle!");
            OnFail.Invoke("Network error");
            yield break;
        }

        LeaderboardScoresDownloaded_t? downloadedScores = null;

        SteamAPICall_t handle;

        // World and the default case both request global entries for the rank range startIndex to
        // endIndex. Friends restricts that range to the user's friends, and Me ignores the range
        // and asks only for the local user's own entry.
        switch (filter)
        {
            case LeaderboardFilter.World:
                handle = SteamUserStats.DownloadLeaderboardEntries(leaderboardHandle.Value, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, startIndex, endIndex);
                break;
            case LeaderboardFilter.Friends:
                handle = SteamUserStats.DownloadLeaderboardEntries(leaderboardHandle.Value, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, startIndex, endIndex);
                break;
            case LeaderboardFilter.Me:
                handle = SteamUserStats.DownloadLeaderboardEntriesForUsers(leaderboardHandle.Value, new CSteamID[] { SteamUser.GetSteamID() }, 1);
                break;
            default:
                handle = SteamUserStats.DownloadLeaderboardEntries(leaderboardHandle.Value, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, startIndex, endIndex);
                break;
        }

        bool proceed = false;
        // An I/O failure leaves downloadedScores null but still sets proceed, so the wait below
        // ends at once and the failure is reported as a network error.
        CallResult<LeaderboardScoresDownloaded_t> result = CallResult<LeaderboardScoresDownloaded_t>.Create((pCallback, bIOFailure) =>
        {
            if (!bIOFailure)
                downloadedScores = pCallback;
            proceed = true;
        });
        result.Set(handle);
        scoresDownloadedResults.Add(result);

        // Unlike the find step, this wait gives up once accumulated frame time passes 6 seconds,
        // which is about 360 frames at 60 fps.
        float timeout = 0;

        while (!proceed)
        {
            yield return null;
            timeout += Time.deltaTime;
            if (timeout > 6f)
                proceed = true;
        }

        // A result counts only if its lambda ran before the wait ended. One arriving later sets
        // downloadedScores after this check and is never used.
        if (downloadedScores != null)
        {
            List<Hashtable> highscoreData = PopulateHighscoreData(downloadedScores.Value);
            OnComplete(highscoreData);
        }
        else
        {
            // Tells the two null cases apart: a timeout above 6 means the loop gave up; otherwise
            // the lambda ran with an I/O failure.
            if (timeout > 6f)
            {
                Debug.LogWarning("DownloadScores failed because timeout");
                OnFail("Leaderboard Request Timed Out!");
            }
            else
            {
                Debug.LogWarning("DownloadScores failed because DownloadLeaderboardEntries failed.");
                OnFail("Network error");
            }
        }
    }

    public void CancelScoreAndAvatarDownload()
    {
    }

    // Get the current leaderboard name.
    public string GetLeaderboardName()
    {
        // Fixed name shared by DownloadScoresInternal, GetRank and SubmitScore; neither
        // GetDailySuffix nor GetAllTimeSuffix is applied to it here.
        string name = "High Score";
        return name;
    }

    // Get the user's current rank and (optionally) score
    public IEnumerator GetRank(Action<int, long> OnComplete)
    {
        string leaderboardName = GetLeaderboardName();

        bool completed = false;
        // A handle of 0 stands for "not found"; the lambda overwrites it only when Steam found the
        // board.
        SteamLeaderboard_t leaderboard = new SteamLeaderboard_t(0);
        SteamAPICall_t findLeaderboardHandle = SteamUserStats.FindLeaderboard(leaderboardName);

        CallResult<LeaderboardFindResult_t> findresult = CallResult<LeaderboardFindResult_t>.Create((pCallback, bIOFailure) =>
        {
            if (pCallback.m_bLeaderboardFound != 0)
            {
                leaderboard = pCallback.m_hSteamLeaderboard;
            }
            completed = true;
        });
        findresult.Set(findLeaderboardHandle);
        leaderboardResults.Add(findresult);

        while (!completed)
            yield return null;

        int rank = 0;
        long score = 0;

        // When the board is missing, completed is still true from the find step, so the wait below
        // passes at once and OnComplete receives (0, 0).
        if (leaderboard.m_SteamLeaderboard != 0)
        {
            completed = false;
            // Asks only for the local user's entry, so the single downloaded entry is read at
            // index 0.
            SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntriesForUsers(leaderboard, new CSteamID[] { SteamUser.GetSteamID() }, 1);
            CallResult<LeaderboardScoresDownloaded_t> result = CallResult<LeaderboardScoresDownloaded_t>.Create((pCallback, bIOFailure) =>
            {                
                LeaderboardEntry_t entry;
                // The lambda does not check bIOFailure. When no entry can be read, for example
                // when the user has no score on the board, rank and score stay 0. No details are
                // requested, hence the empty array and the count of 0.
                if (SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out entry, new int[] { }, 0))
                {
                    rank = entry.m_nGlobalRank;
                    score = entry.m_nScore;
                }
                completed = true;
            });
            result.Set(handle);
            scoresDownloadedResults.Add(result);
        }

        while (!completed)
            yield return null;

        // A rank of 0 means no rank was found, and callers cannot tell that apart from a failed
        // request.
        OnComplete(rank, score);
    }

    // Submit the given score to the default platform leaderboard.
    public IEnumerator SubmitScore(long theScore, Action OnCompleteSubmit, Action<int> OnCalculatedRank, Action<string> OnFail)
    {
        int rank = -1;
        // Steam scores here are 32-bit, so larger values are clamped: 3,000,000,000 becomes
        // 2,147,483,647, while 5,000 passes through unchanged.
        int truncatedScore = (int)Math.Min((long)int.MaxValue, theScore);
        SteamAPICall_t allTimeSubmitHandle = new SteamAPICall_t();

        bool allTimeFinished = false;
        bool dailyFinished = false;
        bool submitFailed = false;

        string leaderboardName = GetLeaderboardName();

        bool completed = false;
        SteamLeaderboard_t leaderboardHandle = new SteamLeaderboard_t(0);
        SteamAPICall_t findLeaderboardHandle = SteamUserStats.FindLeaderboard(leaderboardName);

        CallResult<LeaderboardFindResult_t> findresult = CallResult<LeaderboardFindResult_t>.Create((pCallback, bIOFailure) =>
        {
            if (pCallback.m_bLeaderboardFound != 0)
            {
                leaderboardHandle = pCallback.m_hSteamLeaderboard;
            }
            completed = true;
        });
        findresult.Set(findLeaderboardHandle);
        leaderboardResults.Add(findresult);

        while (!completed)
            yield return null;

        // A missing board reports "Could not find leaderboard High Score" and skips the upload.
        if (leaderboardHandle.m_SteamLeaderboard == 0)
        {
            OnFail("Could not find leaderboard " + leaderboardName);
            yield break;
        }

        // With KeepBest, Steam keeps the user's previous entry if it ranks better than this score,
        // so submitting a lower score does not lower their standing.
        allTimeSubmitHandle = SteamUserStats.UploadLeaderboardScore(leaderboardHandle, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, truncatedScore, new int[] { }, 0);

        CallResult<LeaderboardScoreUploaded_t> result = CallResult<LeaderboardScoreUploaded_t>.Create((pCallback, bIOFailure) =>
        {
            Debug.Log("all-time score submitted! " + bIOFailure);
            // The submission counts as failed on an I/O failure or when Steam's success flag is 0.
            // The rank is copied either way but is only passed on after success.
            submitFailed = bIOFailure || pCallback.m_bSuccess == 0;
            rank = pCallback.m_nGlobalRankNew;
            allTimeFinished = true;
        });
        result.Set(allTimeSubmitHandle);

        // This wait has no timeout.
        while (!allTimeFinished)
            yield return null;

        if (submitFailed)
        {
            OnFail("Network error");
            yield break;
        }
        // On success the new global rank is reported first, then completion; on failure neither of
        // these callbacks runs.
        OnCalculatedRank(rank);
        OnCompleteSubmit();
    }

    /// <summary>
    /// With currentDailyLeaderboardIndex at 3, this returns "_daily3".
    /// </summary>
    public string GetDailySuffix()
    {
        return "_daily" + currentDailyLeaderboardIndex;
    }

    public string GetAllTimeSuffix()
    {
        return "_alltime";
    }

    /// <summary>
    /// Builds no texture, so every avatar lookup in this class yields null.
    /// </summary>
    private Texture2D GetUserAvatar(CSteamID id)
    {
        Texture2D steamAvatar = null;
        return steamAvatar;
    }

    public List<Hashtable> PopulateHighscoreData(LeaderboardScoresDownloaded_t steamScores)
    {
        // Capacity is the downloaded entry count, but the list can end up shorter, because
        // unreadable and unranked entries are dropped.
        List<Hashtable> scoresList = new List<Hashtable>(steamScores.m_cEntryCount);

        for (int i = 0; i < steamScores.m_cEntryCount; i++)
        {
            int[] details = new int[1];
            LeaderboardEntry_t entry;

            // details is passed with a maximum count of 0, so no detail values are read into it.
            if (SteamUserStats.GetDownloadedLeaderboardEntry(steamScores.m_hSteamLeaderboardEntries, i, out entry, details, 0))
            {
                // Entries with a global rank of 0 or less are logged and left out.
                if (entry.m_nGlobalRank > 0)
                {
                    Hashtable scoreData = new Hashtable();
                    string username = string.Empty;
                    Texture2D steamAvatar = null;

                    // Request user info; false means it is already cached.
                    if (!SteamFriends.RequestUserInformation(entry.m_steamIDUser, false))
                    {
                    // Now we can do something with the user, e.g. lookup name, avatar from cache...
                        username = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
                        // Only reached when the persona data was already cached. Otherwise the row
                        // keeps an empty username and a null avatar, and the requested data
                        // arrives later through the persona-change callback.
                        steamAvatar = GetUserAvatar(entry.m_steamIDUser);
                    }

                    scoreData.Add("username", username);
                    // Uses the current culture's group separator, for example 1234567 becomes
                    // "1,234,567" under an English culture.
                    scoreData.Add("score", string.Empty + entry.m_nScore.ToString("n0"));
                    // Each row carries the rank twice: as display text such as "#5" under
                    // ranklabel, and as the raw int under rank. steamid holds the raw 64-bit id.
                    scoreData.Add("ranklabel", "#" + entry.m_nGlobalRank);
                    scoreData.Add("steamavatar", steamAvatar);
                    scoreData.Add("rank", entry.m_nGlobalRank);
                    scoreData.Add("steamid", entry.m_steamIDUser.m_SteamID);

                    scoresList.Add(scoreData);
                }
                else
                {
                    Debug.Log("Player " + SteamFriends.GetFriendPersonaName(entry.m_steamIDUser) + " has no rank");
                }
            }
            else
            {
                Debug.Log("Error getting leaderboard entry " + i);
            }
        }
        return scoresList;
    }

    // Test to see if there is a leaderboard entry count available.
    public int GetLeaderboardEntryCount()
    {
        int result = 0;
        if (leaderboardScores != null)
            result = leaderboardScores.Value.m_cEntryCount;

        return result;
    }

    // Test to see if a Friends List is available.
    public bool HasFriendsList()
    {
        return true;
    }

    // Get a stat from the platform (if it exists and is supported)
    public bool GetStat(string statName, out int stat)
    {
        // Reads the locally cached stat value; Steam returns false when the stat does not exist or
        // the stats have not been received yet.
        return SteamUserStats.GetStat(statName, out stat);
    }

    // Set a stat to the platform (if it is supported and the given stat exists)
    public bool SetStat(string statName, int stat, bool unlockAchievement)
    {
        bool result;
        // The stat is written only when unlockAchievement is true; otherwise nothing is written
        // and true is returned. SetStat changes only the local cache, and StoreStats is needed to
        // send it to the server.
        if (unlockAchievement)
            result = SteamUserStats.SetStat(statName, stat);
        else
            result = true;

        return result;
    }

    public bool StoreStats()
    {
        // Sends the cached stats and achievements; the outcome arrives later in UserStatsStored.
        bool result = SteamUserStats.StoreStats();

        return result;
    }

    // Show the current player's picture, if the platform supports it
    public bool ShowGamerPic()
    {
        return false;
    }

    // Get the gamer picture. Ideally this will be stored in a cache of some kind, so calling it repeatedly isn't a zillion calls.
    public Texture2D GetGamerPic()
    {
        return null;
    }

    // Profile clicked function
    public void OnProfileClicked(GameObject gobj)
    {

    }
    // Test to see if the given file exists in the cloud.
    public bool CloudFileExists(string fileName, bool worldSave = false)
    {
        // Without Steam initialized, every file is reported missing; worldSave has no effect.
        if (!initialized)
            return false;

        return SteamRemoteStorage.FileExists(fileName);
    }

    // Get the status message to display
    public string GetStatusMessage()
    {
        if (initialized)
            return "Connected to Steam";
        else
            return string.Empty;
    }

#region Save / Load

    // Save out the given data to the cloud
    public void Save(string filename, byte[] data, Action<string> onComplete, bool worldSave = false)
    {
        // Save_Internal never yields a frame, so the write and any onComplete call both happen
        // before Save returns.
        StartCoroutine(Save_Internal(filename, data, onComplete, worldSave));
    }

    public IEnumerator Save_Internal(string filename, byte[] buf, Action<string> onComplete, bool worldSave = false)
    {   
        if (!initialized)
            yield break;

        try {
            // A null buffer or a failed write falls through to the throw, which the catch below
            // turns into a log entry, so onComplete runs only on success. An exception thrown by
            // onComplete itself is also caught and logged as a save error.
            if(buf!=null && SteamRemoteStorage.FileWrite(filename, buf, buf.Length))
            {
                onComplete(filename);
                yield break;
            }
            throw new System.IO.IOException("could not write " + filename);
        }
        catch(Exception e) {
            Debug.LogError("Error during DoSave: "+e.Message);
        }
    }

    // Get the list of files that exist in the cloud
    public List<SaveFileInfo> GetFileList()
    {
        // Not guarded by initialized. Each index from 0 to count-1 yields one entry, and the file
        // sizes returned through bytes are discarded.
        int count = SteamRemoteStorage.GetFileCount();

        List<SaveFileInfo> list = new List<SaveFileInfo>();

        int bytes;
        for (int i = 0; i < count; ++i)
        {
            SaveFileInfo info = new SaveFileInfo();
            info.filename = SteamRemoteStorage.GetFileNameAndSize(i, out bytes);
            info.timestamp = SteamRemoteStorage.GetFileTimestamp(info.filename);

            list.Add(info);
        }
        return list;
    }

    // Delete the given file from the cloud if it exists
    public bool DeleteCloudFile(string fileName, bool worldSave = false)
    {
        if (!initialized)
            return false;

        // A file that is already absent counts as successfully deleted; without Steam initialized
        // the result is false.
        bool success = true;
        if (CloudFileExists(fileName))
        {
            success = SteamRemoteStorage.FileDelete(fileName);
        }

        return success;
    }

    // Start loading the given file from the cloud. This function is asynchronous. When finished, 
    // calls onComplete.
    public void Load(string filename, Action<byte[], string> onComplete, bool worldSave = false)
    {
        // As with Save, the coroutine never yields a frame, so onComplete, when it runs, is called
        // before Load returns.
        StartCoroutine(Load_Internal(filename, onComplete, worldSave));
    }
   
    // Load out the given file
    public IEnumerator Load_Internal(string filename, Action<byte[], string> onComplete, bool worldSave = false)
    {
        // Returns here without calling onComplete when Steam is not initialized.
        if (!initialized)
            yield break;

        if (Debug.isDebugBuild)
            Debug.Log("Load called.");

        if (!IsInitialized())
        {
            Debug.LogError("Can't load before platform is initialized!");
            yield break;
        }

        if (!CloudFileExists(filename))
        {
            // If the file doesn't exist, OnCompleteLoad is being called with null data.
            // We want this particular error handled the same on all platforms, so returning with
            // empty data is intentional.
            onComplete(null, filename);
            yield break;
        }

        // The buffer is sized to the cloud file, so a 2048-byte file needs FileRead to return
        // 2048. Any other count is treated as a failed read, which is logged, and onComplete is
        // not called.
        int size = SteamRemoteStorage.GetFileSize(filename);
        byte[] buf = new byte[size];

        try
        {
            byte[] buffer = new byte[size];
            if (SteamRemoteStorage.FileRead(filename, buf, size) != size)
                throw new System.IO.IOException("could not read " + filename);
        }
        catch (Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            yield break;
        }

        onComplete(buf, filename);
    }

#endregion
#endregion

#region Callbacks

    void UserStatsReceived(UserStatsReceived_t pCallback)
    {
        // Steam can report stats for other app ids, so each handler here acts only on events for
        // this game's own app id.
        if (pCallback.m_nGameID == SteamUtils.GetAppID().m_AppId)
        {
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                // Once stats arrive successfully they are stored straight back, and the result of
                // that lands in UserStatsStored.
                SteamUserStats.StoreStats();
            }
            else
            {
                Debug.LogError("Failed to download stats.");
            }
        }
    }

    void UserStatsStored(UserStatsStored_t pCallback)
    {
        if (pCallback.m_nGameID == SteamUtils.GetAppID().m_AppId)
        {
            // Only failures are logged; a successful store is silent.
            if (pCallback.m_eResult != EResult.k_EResultOK)
            {
                Debug.LogWarning("Failed to save stats to the server.");
            }
        }
    }

    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if (pCallback.m_nGameID == SteamUtils.GetAppID().m_AppId)
        {
            Debug.Log("Stored Achievement " + pCallback.m_rgchAchievementName + " for Steam!");
        }
    }

    void OnPersonaStateChanged(PersonaStateChange_t pCallback)
    {
        // Called when SteamFriends information has been updated.
        // Re-check your data for this friend.
        CSteamID cSteamIDOfChangedFriend = new CSteamID(pCallback.m_ulSteamID);
        string personaName = SteamFriends.GetFriendPersonaName(cSteamIDOfChangedFriend);
        Texture2D tex = GetUserAvatar(cSteamIDOfChangedFriend);
    }

#endregion

#region IInput API

    public int GetActiveControllerIndex()
    {
        // Reports a fixed controller index of 1.
        return 1;
    }

#endregion

    

    public string GetUsername()
    {
        // Returns the local user's Steam display name.
        return SteamFriends.GetPersonaName();
    }
}
