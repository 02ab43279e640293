/*
 * Stores an object's unlock state in SaveGame as an int, where 1 means unlocked and a missing key
 * reads as locked. Subclasses can override Start and RestoreFromSave.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockableWorldObject : MonoBehaviour
{
    [Tooltip("Set to true to unlock by default")]
    public bool unlocked = false;

	public virtual void Start ()
	{
	}

    void OnDisable ()
	{
	}

	public void SetUnlocked()
	{
        CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UP, gameObject.name);
        SaveGame.SetInt (SaveKey (), 1, true);
	}

	public bool GetUnlocked()
	{
		return SaveGame.GetInt (SaveKey (), 0) == 1;
	}

	protected string SaveKey()
	{
        // The key joins the scene name, runtime type name and object name, so same-named objects
        // of one type in one scene share a key.
        return gameObject.scene.name + this.GetType() + gameObject.name;
	}

    public virtual void RestoreFromSave()
    {
    }

	public static Dictionary<string, UnlockableWorldObject> allUnlockNodeNames = new Dictionary<string, UnlockableWorldObject>();
}
