/*
 * Registers each marker in a scene-wide list so NotifyArrowsInteractive can show or hide all their
 * renderers at once, matching whether arrows are interactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExclamationPoint : MonoBehaviour 
{
	public MeshRenderer renderer;
	void Awake()
	{
		GlobalSceneState.GetInstance().m_AllExclamationPoints.Add(this);
		SetInteractive( WorldInteraction.CanInteractWithArrows );
	}

	public void SetInteractive(bool active)
	{
		renderer.enabled = active;
	}

	void OnDestroy()
	{
        if( GlobalSceneState.HasInstance() )
		    GlobalSceneState.GetInstance().m_AllExclamationPoints.Remove(this);
	}

	public static void NotifyArrowsInteractive(bool interactive)
	{
		List<ExclamationPoint> points = GlobalSceneState.GetInstance().m_AllExclamationPoints;
		for(int i=0; i<points.Count; i++)
		{
			// Skips entries whose objects are already destroyed.
			if(points[i])
				points[i].SetInteractive(interactive);
		}
	}
}
