/*
 * Shows a world-map button that jumps the camera to a named node. Initalize must run first,
 * because it finds the node, subscribes to the camera's move and override events and hides the
 * button. After that the button hides while the camera moves or an override runs, and
 * onCameraMovedFinished decides whether it reappears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;




public class UI_CheckpointButton : MonoBehaviour {
   
    [SerializeField]
    public string mNodeName;
    [SerializeField]
    public GameObject mBtn;
    public NavNode mNav;

    public void Initalize(){
        GameObject node = GameObject.Find(mNodeName);
        // If no object has that name, mNav keeps whatever was assigned before.
        if (node) {
            mNav = node.GetComponent<NavNode>();
        }
       
        MetaWorldCamera.Instance().onCameraMovedFinished += onCameraMovedFinished;
        MetaWorldCamera.Instance().onCameraMoved += onCameraMoved;
        MetaWorldCamera.Instance().OnCameraOverrideEnded += OnCameraOverrideEnded;
        MetaWorldCamera.Instance().OnCameraOverrideStarted += OnCameraTriggerActivated;
        gameObject.SetActive(false);
    }

    public void onButton() {
        StartCoroutine(MoveCamera());
    }

    public void onCameraMoved() {
        gameObject.SetActive(false);
    }

    
	public void onCameraMovedFinished () {
        bool atButtonsNode = MetaWorldCamera.Instance().targetNode == mNav;

        bool PlayingTutorial = GlobalSceneState.GetInstance().IsTutorial();

        bool homeCheckpointDisabled = MetaWorldCamera.Instance().targetNode.disableHomeCheckpoint;

        // The button is shown only away from its own node, outside the tutorial, and when the
        // target node's disableHomeCheckpoint is false.
        bool show = !atButtonsNode && !PlayingTutorial && !homeCheckpointDisabled;

        gameObject.SetActive(show);
    }

    IEnumerator MoveCamera() {
		
        float totalTransitionTime = 2f;
        float halfBlendIn = totalTransitionTime * 0.5f;

		if ( MetaWorldCamera.Instance().targetNode != mNav ) {
           
			ScreenFadeParms fadeParms = new ScreenFadeParms {
				blendInTime = 0.2f,
				duration = 0.5f,
				blendOutTime = 0.2f,
				color = Color.white
			};

			ScreenFadeInstance fade = MetaWorldCamera.Instance().colorOverlayManager.AddScreenFade( fadeParms );

            // The 0.2 s wait matches blendInTime, so the zero-time camera cut happens while the
            // screen is fully white.
            yield return new WaitForSeconds( 0.2f );

			MetaWorldCamera.Instance().ForceSetTargetNode( mNav, 0f );
		}

        yield return null;

    }

	public void OnCameraOverrideEnded( CameraOverrideInstance instance ) {
		onCameraMovedFinished ();
	}

	public void OnCameraTriggerActivated( CameraOverrideInstance overrideInstance ) {
		gameObject.SetActive(false);
	}

    private void OnDestroy() {
		// This check skips unsubscribing when the camera instance is missing or already destroyed.
		if ( MetaWorldCamera.Instance() ) {
			MetaWorldCamera.Instance().OnCameraOverrideStarted -= OnCameraTriggerActivated;
			MetaWorldCamera.Instance().OnCameraOverrideEnded -= OnCameraOverrideEnded;
			MetaWorldCamera.Instance().onCameraMovedFinished -= onCameraMovedFinished;
			MetaWorldCamera.Instance().onCameraMoved -= onCameraMoved;
		}
    }
}
