/*
 * Platform implementation that keeps save files in Application.persistentDataPath and stubs
 * everything else. Load and Save do their work in coroutines that finish before any yield, so the
 * callback fires during the call. The worldSave flag has no effect. Stat calls report success
 * without storing anything, and most online, store and presence members throw
 * NotImplementedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlatformStandalone : MonoBehaviour, IPlatform
{
	private string m_SaveDirectory;

	private const string SAVE_FILE_NAME = "ever_save_local.bin";

	private void Awake()
	{
		Debug.Log("Initializing Standalone Platform...");
		m_SaveDirectory = Application.persistentDataPath;
		// Keeps the component and its save directory alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	public bool CloudFileExists(string fileName, bool worldSave = false)
	{
		// Looks only in the local save directory; worldSave is ignored.
		string path = m_SaveDirectory + "/" + fileName;
		return File.Exists(path);
	}

	/// <summary>
	/// Lists every file in the save directory by name only, leaving other SaveFileInfo fields at
	/// their defaults; returns an empty list when the directory is missing.
	/// </summary>
	public List<SaveFileInfo> GetFileList()
	{
		string saveDirectory = m_SaveDirectory;
		List<SaveFileInfo> fileInfos = new List<SaveFileInfo>();
		if (Directory.Exists(saveDirectory))
		{
			string[] files = Directory.GetFiles(saveDirectory);
			foreach (string file in files)
			{
				SaveFileInfo info = new SaveFileInfo();
				info.filename = Path.GetFileName(file);
				fileInfos.Add(info);
			}
		}
		return fileInfos;
	}

	public bool DeleteCloudFile(string fileName, bool worldSave)
	{
		string path = m_SaveDirectory + "/" + fileName;
		File.Delete(path);
		return true;
	}

	/// <summary>
	/// The callback gets null data when the file is missing, so callers must treat null as no save.
	/// </summary>
	public void Load(string filename, Action<byte[], string> onComplete, bool worldSave = false)
	{
		StartCoroutine(Load_Internal(filename, onComplete, worldSave));
	}

	/// <summary>
	/// Reads the whole file in one call sized by the stream length and hands back the plain file
	/// name, not the path.
	/// </summary>
	public IEnumerator Load_Internal(string fileName, Action<byte[], string> onComplete, bool worldSave = false)
	{
		string path = m_SaveDirectory + "/" + fileName;
		byte[] data = null;
		if (File.Exists(path))
		{
			FileStream fileStream = File.OpenRead(path);
			data = new byte[fileStream.Length];
			fileStream.Read(data, 0, (int)fileStream.Length);
			fileStream.Close();
		}
		onComplete(data, fileName);
		yield break;
	}

	public void Save(string filename, byte[] data, Action<string> onComplete, bool worldSave = false)
	{
		StartCoroutine(Save_Internal(filename, data, onComplete, worldSave));
	}

	public void DebugSave(string filename, byte[] data, Action<string> onComplete)
	{
		StartCoroutine(Save_Internal(filename, data, onComplete));
	}

	/// <summary>
	/// File.Create replaces any existing file. onComplete gets the full path, not the given file
	/// name.
	/// </summary>
	public IEnumerator Save_Internal(string fileName, byte[] data, Action<string> onComplete, bool worldSave = false)
	{
		string path = m_SaveDirectory + "/" + fileName;
		FileStream fileStream = File.Create(path);
		fileStream.Write(data, 0, data.Length);
		fileStream.SetLength(data.Length);
		fileStream.Close();
		onComplete(path);
		yield break;
	}

	public int GetActiveControllerIndex()
	{
		return 0;
	}

	/// <summary>
	/// Reports success with a value of 0, so every stat reads as zero.
	/// </summary>
	public bool GetStat(string statName, out int stat)
	{
		stat = 0;
		return true;
	}

	public string GetStatusMessage()
	{
		throw new NotImplementedException();
	}

	public void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, Action<List<Hashtable>> OnComplete, Action<string> OnFail)
	{
	}

	public string GetUsername()
	{
		throw new NotImplementedException();
	}

	public void Init()
	{
	}

	public void InitiateIAPPurchase(string itemID)
	{
		throw new NotImplementedException();
	}

	public bool IsInitialized()
	{
		throw new NotImplementedException();
	}

	public bool? IsSignedIn()
	{
		throw new NotImplementedException();
	}

	public bool IsSignedInAndConnected()
	{
		throw new NotImplementedException();
	}

	public void OnProfileClicked(GameObject gobj)
	{
		throw new NotImplementedException();
	}

	public IEnumerator SetPresence(string presence)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Reports success and keeps nothing.
	/// </summary>
	public bool SetStat(string statName, int stat, bool unlockAchievements)
	{
		return true;
	}

	public void Shutdown()
	{
		throw new NotImplementedException();
	}

	public IEnumerator SignIn()
	{
		throw new NotImplementedException();
	}

	public void SignOut()
	{
		throw new NotImplementedException();
	}

	public bool StoreStats()
	{
		throw new NotImplementedException();
	}

	public bool SupportsLatestNews()
	{
		throw new NotImplementedException();
	}

	public bool SupportsRichPresence()
	{
		throw new NotImplementedException();
	}

	public bool SupportsSaveToCloud()
	{
		throw new NotImplementedException();
	}

	public bool SupportsWorkshop()
	{
		throw new NotImplementedException();
	}

	public bool TestedLocalImport()
	{
		throw new NotImplementedException();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public int GetDailyLeaderboardHistoryCount()
	{
		throw new NotImplementedException();
	}

	public void SetLeaderboardDailyIndex(int index)
	{
		throw new NotImplementedException();
	}

	public void CancelScoreAndAvatarDownload()
	{
		throw new NotImplementedException();
	}

	public IEnumerator GetRank(Action<int, long> OnComplete)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Finishes at once without calling any callback.
	/// </summary>
	public IEnumerator SubmitScore(long score, Action OnCompleteSubmit, Action<int> OnCalculatedRank, Action<string> OnFail)
	{
		yield break;
	}

	public string GetDailySuffix()
	{
		throw new NotImplementedException();
	}

	public string GetAllTimeSuffix()
	{
		throw new NotImplementedException();
	}

	public bool HasFriendsList()
	{
		throw new NotImplementedException();
	}
}
