/*
 * Holds the single platform instance. Create builds it once on a persistent GameObject as the
 * Steam implementation, initializes it and then SaveGame. Get returns it, or before Create logs an
 * error and returns null.
 */
using UnityEngine;

public class Platform
{
	private static IPlatform thePlatform;

	public static IPlatform Get()
	{
		if (thePlatform == null)
		{
			Debug.LogError("Platform.Get() called before it was initialized!");
			return null;
		}
		return thePlatform;
	}

	public static IPlatform Create()
	{
		Debug.Log("Creating platform...");
		if (thePlatform != null)
		{
			Debug.LogWarning("Platform already created!");
			return thePlatform;
		}
		GameObject gameObject = new GameObject("Platform");
		Object.DontDestroyOnLoad(gameObject);
		thePlatform = gameObject.AddComponent<PlatformSteam>();
		if (thePlatform != null)
		{
			thePlatform.Init();
			Debug.Log("Platform initialized: " + thePlatform.GetType());
		}
		SaveGame.init();
		return thePlatform;
	}
}
