/*
 * Drives the meta-world overlay around camera trigger zooms. Start hooks the camera's override
 * events, and OnCameraTriggerActivated and OnCameraOverrideBlendOutStart keep mActiveTriggerZoom
 * set to the zoom that has a trigger owner. Update uses that zoom for the hint button timer and
 * the back button. Hints wait 20 seconds after a zoom starts and 60 seconds after a hint is used.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UIScreen_Meta : MonoBehaviour
{
	GardenGame game;

	public GameObject cameraBackBtn;
	public GameObject mBtnRoot;
	public List<UI_CheckpointButton> mCheckpoints = new List<UI_CheckpointButton>();

	public GameObject mHintPrefab;
	public GameObject mHintButton;

	CameraOverrideInstance mActiveTriggerZoom;
	float mHintStart;
	float mHintTimer = 20;
	void Start()
	{
		// Both handlers are removed again in OnDestroy.
		MetaWorldCamera.Instance().OnCameraOverrideBlendOutStart += OnCameraOverrideBlendOutStart;
		MetaWorldCamera.Instance().OnCameraOverrideStarted += OnCameraTriggerActivated;

		cameraBackBtn.SetActive(false);

		// init nav nodes from names
		for (int i = 0; i < mCheckpoints.Count; ++i)
		{
			var checkpoint = mCheckpoints[i];

			// find level
			var goNav = GameObject.Find(mCheckpoints[i].mNodeName);
			if(goNav)
			{
				checkpoint.mNav = goNav.GetComponent<NavNode>();
			}
		}

		mHintButton.SetActive(false);

		// Runs only after every checkpoint has had its nav node looked up in the loop above.
		foreach(var checkpoint in mCheckpoints)
		{
			checkpoint.Initalize();
		}
	}

	public void BTN_Hint()
	{
		mHintButton.SetActive(false);
		// Using a hint pushes the next offer out to 60 seconds from now.
		mHintTimer = 60;
		mHintStart = Time.time;

		if(mActiveTriggerZoom != null)
		{
			mActiveTriggerZoom.triggerOwner.SpawnHint(mHintPrefab);
		}
	}

	void Update()
	{
		if(MetaWorldCamera.Instance().GetActiveOverride() != null && mActiveTriggerZoom != null && mActiveTriggerZoom.triggerOwner.mHintImage != null)
		{
			// The button appears only while the hint image is visible (non-zero alpha) and the
			// wait has passed. For example, a zoom started at time 100 offers it after 120.
			if(mActiveTriggerZoom.triggerOwner.mHintImage.color.a != 0 &&
				Time.time - mHintStart > mHintTimer)
			{
				mHintButton.SetActive(true);
			}
		}

		UpdateCameraTriggerBackBtn();

		bool isDebug = Debug.isDebugBuild;
		// Debug builds only: pressing S solves the active trigger's planters.
		if(isDebug && Input.GetKeyDown(KeyCode.S)  &&  mActiveTriggerZoom != null && mActiveTriggerZoom.triggerOwner.mPlanters != null)
		{
			mActiveTriggerZoom.triggerOwner.mPlanters.DoCheatSolve();
		}
	}

	public void OnCameraZoomBack()
	{
		MetaWorldCamera camera = MetaWorldCamera.Instance();
		if(camera)
		{
			camera.ExitCameraTrigger();
		}
	}

	public void OnCameraTriggerActivated(CameraOverrideInstance overrideInstance)
	{		
		// Zooms without a trigger owner are ignored, so they neither reset the hint timer nor open
		// the inventory.
		if(overrideInstance.triggerOwner)
		{			
			mHintStart = Time.time;
			mHintTimer = 20;
			mActiveTriggerZoom = overrideInstance;

			UpdateMetaInventoryScreen();
		}			
	}

	public void OnCameraOverrideBlendOutStart(CameraOverrideInstance instance)
	{
	    // Only the tracked zoom is cleared. Blend-outs of other overrides leave it in place.
	    if (instance == mActiveTriggerZoom) {
	        mActiveTriggerZoom = null;
	        UpdateMetaInventoryScreen();
	        mHintButton.SetActive(false);
	    }
	}

	void UpdateCameraTriggerBackBtn()
	{
		MetaWorldCamera camera = MetaWorldCamera.Instance();
		CameraOverrideInstance zoomOutTrigger = MetaWorldCamera.Instance().GetActiveOverride();

		bool shouldShow = zoomOutTrigger != null && zoomOutTrigger.triggerOwner != null && !camera.IsDoingBlend;
		// Calls SetActive only when the state changes.
		if(shouldShow != cameraBackBtn.gameObject.activeSelf)
		{
			cameraBackBtn.SetActive(shouldShow);
		}
	}

	void UpdateMetaInventoryScreen()
	{
		MetaWorldCamera camera = MetaWorldCamera.Instance();
		// Only ever opens the inventory screen. That screen fades itself out from its own Update
		// once the trigger no longer shows it.
		if(mActiveTriggerZoom != null && mActiveTriggerZoom.triggerOwner && mActiveTriggerZoom.triggerOwner.showInventoryScreen)
		{
			UIManager.Instance().ActivateMetaInventoryScreen();		
		}
	}

	void OnDestroy()
	{
		if(MetaWorldCamera.Instance())
		{
			MetaWorldCamera.Instance().OnCameraOverrideStarted -= OnCameraTriggerActivated;
			MetaWorldCamera.Instance().OnCameraOverrideBlendOutStart -= OnCameraOverrideBlendOutStart;
		}
	}
}
