/*
 * Pattern table that starts a challenge when touched: it registers a match callback with
 * MetaPatternManager, announces desiredPattern and shows activatedChild. A match on desiredPattern
 * completes the challenge, unregisters the callback and requests a two-second camera override on
 * the table. Touching it while active does nothing; once completed, a touch starts it again.
 */
using System.Collections;
using UnityEngine;


	public class GamePiece_MetaPatternTable : GamePiece
	{
		public delegate void OnPatternCompleted(GamePiece_MetaPatternTable table);

		public HexPattern desiredPattern;

		bool completedChallenge = false;

		public Transform activatedChild;
		bool patternChallengeActive = false;

		public bool CompletedChallenge()
		{
			return completedChallenge;
		}

		public void OnTouched()
		{
			if (!patternChallengeActive)
			{
				SetChallengeActive();
			}
		}

		public void SetChallengeActive()
		{
			MetaPatternManager.Instance().RegisterPatternMatchedCallback(OnPatternMatched);
			MetaPatternManager.Instance().NotifyPatternActivated(desiredPattern);
			activatedChild.gameObject.SetActive(true);
			patternChallengeActive = true;
		}

		void OnPatternMatched(HexPattern pattern)
		{
			if (pattern == desiredPattern)
			{
				SetChallengeCompleted();
			}

		}

		public void SetChallengeCompleted()
		{
			Debug.Log("Pattern challenge completed!");
			patternChallengeActive = false;
			completedChallenge = true;

			MetaPatternManager.Instance().UnregisterPatterMatchedCallback(OnPatternMatched);

			StartCoroutine(ChallengeCompletedSequence());
		}

		IEnumerator ChallengeCompletedSequence()
		{
			CameraOverrideParms parms = new CameraOverrideParms();
			parms.overrideTime = 2.0f; 
			CameraOverrideInstance cameraHandle = MetaWorldCamera.Instance().AddCameraOverride(parms, transform);

			// Only waits out the override; nothing follows it.
			while (cameraHandle.overrideTimeLeft > 0)
			{
				yield return null;
			}
		}

		void Start()
		{
		}

	}
