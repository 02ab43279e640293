using Rewired;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_SWITCH
using nn.hid;
#endif

public class UIScreen_Pause : MonoBehaviour
{
	public GameObject btn_reset;
	public GameObject btn_ExitGame;
	public GameObject btn_StartRecording;
	public GameObject btn_StartBroadcasting;
	public GameObject btn_MainMenu;
	public GameObject stopRecordingButton;

	string broadcastError = string.Empty;

	void Start()
	{
		btn_reset.SetActive(false);
		btn_StartRecording.SetActive(false);
		btn_StartBroadcasting.SetActive(false);
	}

	public void OnEnable()
	{
	}

	public void OnBTN_Resume()
	{
		GardenGame.Instance().SetPaused(false);
	}

	public void OnBTN_Restart()
	{
		UIManager.CallFunctionAtEndOfFrame(() =>
		{
			GardenGame.Instance().SetPaused(false);
			GameLoader.DoGameReset(true, true);
		});
	}

	public void OnBTN_MainMenu()
	{
		UIManager.CallFunctionAtEndOfFrame(() =>
		{
			GardenGame.Instance().SetPaused(false);
			GameLoader.DoGameReset(false, true);
		});
	}

    public void onBTN_BugReport() {
        UIManager.Instance().screen_BugReport.gameObject.SetActive(true);
    }

    public void OnBTN_Exit()
	{
		CylelinAnalytics.SavePlaytime();
		Application.Quit();
	}

	public void OnBTN_Record()
	{
	}

	public void OnBTN_Broadcast()
	{
	}
}
