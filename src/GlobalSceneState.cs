using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GlobalSceneState exists once per scene. The point of it is so that other
/// things can find it WITHOUT using GameObject.Find or a GetComponent
/// manually setup variables
/// </summary>
public class GlobalSceneState : MonoBehaviour {
    private static GlobalSceneState instance;

    private bool mIsTutorial = false;
    public List<ExclamationPoint> m_AllExclamationPoints = new List<ExclamationPoint>();
    public List<NavNode> m_AllNavNodes = new List<NavNode>(50); // Start the list with a size of 50 to avoid reallocating while nodes are added at the beginning of the scene


    public static bool HasInstance()
    {
        return instance != null;
    }

    public static GlobalSceneState GetInstance()
    {
        if(instance == null)
        {
            instance = new GameObject("GlobalSceneState").AddComponent<GlobalSceneState>();
        }
        return instance;
    }

    public void SetIsTutorial(bool isTutorial)
    {
        this.mIsTutorial = isTutorial;
    }

    public bool IsTutorial()
    {
        return this.mIsTutorial;
    }

	private void OnDestroy()
	{
		instance = null;
	}

}
