/*
 * Collects bug reports and files them as Trello cards. CaptureBugScreenshot renders the main
 * camera offscreen into a PNG and shows it as a preview. Submitting runs a coroutine that, when
 * the network is reachable, builds a card from the report text and console log and uploads it. It
 * then attaches a fresh debug save, a system and console dump and the screenshot, and the card
 * link is copied to the clipboard and shown as a button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Trello;
using UnityEngine;
using UnityEngine.UI;
using SRDebugger.Internal;
using SRDebugger.Services;
using SRDebugger.UI.Controls;
using SRDebugger.UI.Controls.Data;
using SRF.Service;

namespace ITBugReporter
{
	public class ITBugReporterManager: MonoBehaviour
	{
		public RawImage screenshotPreview;
		public delegate void PanelVisibilityChangedHandler(bool inIsVisible);
		public PanelVisibilityChangedHandler PanelVisibilityChanged;

		
		/// <summary>
		/// Counts submissions, reachable or not, and prefixes file names: 0_Screenshot.png for the
		/// first report, 1_Screenshot.png for the next.
		/// </summary>
		private int _bugReportCount = 0;
		
		string _lastSubmittedBugReportLink = string.Empty;

		private string ActiveFileName
		{
			get { return _bugReportCount + "_Screenshot.png"; }
		}

	    private string LastSubmittedBugReportLink
	    {
	        get { return _lastSubmittedBugReportLink; }
	        // Every non-empty link is also copied to the system clipboard; empty values are stored
	        // without touching it.
	        set
	        {
	            _lastSubmittedBugReportLink = value;
	            if (!string.IsNullOrEmpty(_lastSubmittedBugReportLink))
	            {
	                GUIUtility.systemCopyBuffer = _lastSubmittedBugReportLink;
	            }
	        }
	    }

	    string OutputPath
		{
			get { return Application.persistentDataPath + "/BugReportScreenshots/"; }
		}

		void Awake()
		{
			// Screenshot files from an earlier run are removed whenever this component wakes.
			if (!string.IsNullOrEmpty(OutputPath) && Directory.Exists(OutputPath))
			{
				Directory.Delete(OutputPath, true);
			}
		}

		private void OnGUI()
		{
			// OnGUI runs on every GUI event, so once a card is posted its link stays on screen as
			// a button that opens it in the browser.
			if (!string.IsNullOrEmpty(LastSubmittedBugReportLink))
			{
				if (GUILayout.Button(LastSubmittedBugReportLink))
				{
					Application.OpenURL(LastSubmittedBugReportLink);
				}					
			}
		}

		public void CaptureBugScreenshotAndThenOpenPanel()
		{
			CaptureBugScreenshot();

			StartCoroutine(WaitAFrameAndShow());
		}

		/// <summary>
		/// Renders the main camera once into a render texture sized to its pixel area, copies that
		/// into a readable RGB24 texture and encodes it as PNG. The camera target and active render
		/// texture are reset to null so screen rendering resumes, and the new texture also becomes
		/// the preview image.
		/// </summary>
		public byte[] CaptureBugScreenshot()
		{
			var bugReportCam = Camera.main;
			var width = bugReportCam.pixelWidth;
			var height = bugReportCam.pixelHeight;

			var renderTex = new RenderTexture(width, height, 32, RenderTextureFormat.ARGB32);

			bugReportCam.targetTexture = renderTex;

			var capTex = new Texture2D(width, height, TextureFormat.RGB24, false);

			bugReportCam.Render();

			// ReadPixels copies from the active render texture, so it must be set before reading.
			RenderTexture.active = renderTex;
			capTex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			capTex.Apply();
			var capRect = new Rect(0.0f, 0.0f, capTex.width, capTex.height);
			bugReportCam.targetTexture = null;
			RenderTexture.active = null;
			Destroy(renderTex);

			var bytes = capTex.EncodeToPNG();
			Destroy(screenshotPreview.texture);
			screenshotPreview.texture = capTex;
			return bytes;
	}

		/// <summary>
		/// Refreshes the preview from the current camera view; the returned bytes are dropped.
		/// </summary>
		public void UpdateScreenShotPreview()
		{
			// We do this on open, just in case they spectated literally anything
			CaptureBugScreenshot();
		}

		IEnumerator WaitAFrameAndShow()
		{
			// wait for render to finish
			yield return null;

			yield break;
		}

		public void OnClickSubmit(ITBugReport inBugReport, Boolean attachScreenCap, string category)
		{
			 StartCoroutine(SubmitBugReport_Coroutine(inBugReport, null, attachScreenCap, category));
		}

		public void OnClickSubmit(ITBugReport inBugReport, Action inOnCompleteAction, Boolean attachScreenCap, string category)
		{
			StartCoroutine(SubmitBugReport_Coroutine(inBugReport, inOnCompleteAction, attachScreenCap, category));
		}
	    
		/// <summary>
		/// Waits for end of frame, then polls every 0.25 s for up to 5 s of real time, unaffected
		/// by timeScale, for the numbered screenshot file. With no network nothing is sent, but the
		/// counter still advances and the completion callback still runs.
		/// </summary>
		IEnumerator SubmitBugReport_Coroutine(ITBugReport inBugReport, Action inOnCompleteAction, Boolean attachScreenCap, string category)
		{
			yield return new WaitForEndOfFrame();

			string filename = ActiveFileName;

			// wait until the screenshot has been taken, or 5 seconds has elapsed
			float startTime = Time.realtimeSinceStartup;
			while (!File.Exists(OutputPath + filename))
			{
				if (Time.realtimeSinceStartup - startTime > 5.0f)
				{
					break;
				}
				yield return new WaitForSecondsRealtime(0.25f);
			}
			
			string consoleAndSystemInfoFileName = _bugReportCount + "_ConsoleAndSystemInfo.txt";
			
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				byte[] imageData = null;
				if (attachScreenCap)
				{
					imageData = CaptureBugScreenshot();
				}

				Trello.Trello trello = new Trello.Trello("YOUR_TRELLO_API_KEY", "YOUR_TRELLO_TOKEN");
				// Each Trello step is yielded in turn: boards load before one is chosen, lists
				// load before the category list is picked, and the card is uploaded before
				// attachments refer to it.
				yield return StartCoroutine(trello.populateBoards());
				trello.setCurrentBoard("Heli Game Bug Reports");
				yield return StartCoroutine(trello.populateLists());
				// The category string is used as the list name on the board.
				string targetList =  category;
				trello.setCurrentList(targetList);
				TrelloCard card = trello.newCard();
				card.name = inBugReport.Title;
				card.desc = inBugReport.Email + "\n\n" + inBugReport.Description + "\n\nConsole:\n\n" + GetConsoleLog(5);
				
				yield return StartCoroutine(trello.uploadCard(card));

                //Save current save game suffix ("_1") to debug save
                SaveGame.DebugSave("_1");
                string fileloc = Application.persistentDataPath + "/debug_save" + "_1" + ".bin";
                var stream = File.OpenRead(fileloc);
                var data = new byte[stream.Length];
                stream.Read(data, 0, (int)stream.Length);
                stream.Close();

                yield return StartCoroutine(trello.postAttachment(card, data, "ever_save.bin", "text/plain"));

                yield return StartCoroutine(trello.postAttachment(card, GetDetails(), consoleAndSystemInfoFileName, "text/plain"));

			    if (imageData != null && imageData.Length > 0)
			    {
			        yield return StartCoroutine(trello.postAttachment(card, imageData, "screenshot.png", "image/png"));
			    }
			    else
			    {
			        Debug.LogWarning("Screenshot wasn't generated, skipping");
			    }

				// Set only after all uploads finish; the setter copies it to the clipboard.
				LastSubmittedBugReportLink = "https://trello.com/c/" + card.id;
			}

			_bugReportCount++;

			if (inOnCompleteAction != null)
			{
				inOnCompleteAction();
			}
		}
	
		/// <summary>
		/// Joins build info, a system info block and the full console log into one text attachment.
		/// </summary>
		private string GetDetails()
		{
			var detailsBuilder = new StringBuilder();

			detailsBuilder.AppendLine(GetBuildInfo());
			detailsBuilder.AppendLine("\nSystem Info:\n");
			detailsBuilder.AppendLine(GetSystemInfo());
			detailsBuilder.AppendLine("\nConsole:\n");
			detailsBuilder.AppendLine(GetConsoleLog());

			return detailsBuilder.ToString();
		}

		[ContextMenu("DEBUG_PrintConsoleLog")]
		private void DEBUG_PrintConsoleLog()
		{
			Debug.Log(GetConsoleLog(10));
		}

		private string GetConsoleLog(int maxEntries = -1)
		{
			var consoleEntriesBuilder = new StringBuilder();
			SRDebugger.IReadOnlyList<ConsoleEntry> entries = SRDebugger.Internal.Service.Console.Entries;

			for (int i = maxEntries < 0 ? 0 : Mathf.Max(0, entries.Count - maxEntries); i < entries.Count; i++)
			{
				// Each entry becomes its message, a newline and its stack trace.
				consoleEntriesBuilder.AppendLine(entries[i].Message + "\n" + entries[i].StackTrace);
			}

			return consoleEntriesBuilder.ToString();
		}

		[ContextMenu("DEBUG_PrintSystemInfo")]
		private void DEBUG_PrintSystemInfo()
		{
			Debug.Log(GetSystemInfo());
		}

		private string GetSystemInfo()
		{
			var systemInfoBuilder = new StringBuilder();
			// Flattens SRDebugger's nested report into one line per entry, in the form category :
			// key, value.
			Dictionary<string, Dictionary<string, object>> systemInformation = SRServiceManager.GetService<ISystemInformationService>().CreateReport(false);
			foreach (var infoCategoryAndEntries in systemInformation)
			{
				foreach (var entry in infoCategoryAndEntries.Value)
				{
					systemInfoBuilder.AppendLine(infoCategoryAndEntries.Key + " : " + entry.Key + ", " + entry.Value);
				}
			}
			
			return systemInfoBuilder.ToString();
		}

		private string GetBuildInfo()
		{
			var systemInfoBuilder = new StringBuilder();
			return systemInfoBuilder.ToString();
		}
	}
}
