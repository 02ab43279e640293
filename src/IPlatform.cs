/*
 * Abstracts the online platform: sign-in, presence, leaderboards, stats and cloud saves. Sign-in,
 * presence and score submission return IEnumerator, so callers run them as coroutines. Score
 * downloads, saves and loads report results through callbacks instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeaderboardFilter
{
    World,
    Friends,
    Me
}

public struct SaveFileInfo
{
    public string filename;
    public long timestamp;
}

public interface IPlatform
{
    void Init();
    bool IsInitialized();
    /// <summary>
    /// Nullable, so an implementation may return null rather than true or false.
    /// </summary>
    bool? IsSignedIn();
    bool IsSignedInAndConnected();

    IEnumerator SignIn();
    void SignOut();
    void Shutdown();

    IEnumerator SetPresence(string presence);

    /// <summary>
    /// Rows arrive as a list of Hashtables on success; failures pass a message string instead.
    /// </summary>
    void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, System.Action<List<Hashtable>> OnComplete, System.Action<string> OnFail);
    void CancelScoreAndAvatarDownload();
    /// <summary>
    /// Completion, the calculated rank and failure each arrive through a separate callback.
    /// </summary>
    IEnumerator SubmitScore(long score, System.Action OnCompleteSubmit, System.Action<int> OnCalculatedRank, System.Action<string> OnFail);

    bool HasFriendsList();
    bool GetStat(string statName, out int stat);
    bool SetStat(string statName, int stat, bool unlockAchievements);
    bool StoreStats();

    void OnProfileClicked(GameObject gobj);

    /// <summary>
    /// worldSave defaults to false on all four cloud file methods.
    /// </summary>
    void Save(string fileName, byte[] data, System.Action<string> onComplete, bool worldSave = false);
    void Load(string fileName, System.Action<byte[], string> onComplete, bool worldSave = false);
    bool CloudFileExists(string fileName, bool worldSave = false);
    bool DeleteCloudFile(string fileName, bool worldSave = false);

    List<SaveFileInfo> GetFileList();

    string GetStatusMessage();

    int GetActiveControllerIndex();
    string GetUsername();
}
