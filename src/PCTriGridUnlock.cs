/*
 * Runs a daily mosaic puzzle on a triangular grid of planter slots. GridInitialize maps each slot
 * to an integer tri-grid key. GeneratePattern is seeded from the current day and picks slots for
 * each configured piece type plus some blank slots, writes the wanted types into the planters and
 * builds a scaled preview. Each planter change starts a coroutine that searches every grid key for
 * a shifted copy of the pattern in one of three rotations; a match completes the planters, runs
 * the action lists and saves the day as solved. Update makes a new pattern whenever the day value
 * changes after initialization.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PCTriGridUnlock : PlanterCollectionUnlock
{
	/// <summary>
	/// One pattern entry: count slots get this type, and each gets a copy of hint placed in the
	/// preview.
	/// </summary>
	[Serializable]
	public struct PieceCount
	{
		public int count;

		public PieceType type;

		public GameObject hint;
	}

	/// <summary>
	/// World distance per grid step. Projected slot distances are divided by it and rounded, so two
	/// slots that round to the same key make Dictionary.Add throw in GridInitialize.
	/// </summary>
	public float stepSize = 0.866f;

	public int gemCount = 6;

	/// <summary>
	/// Number of extra slots GeneratePattern marks as blanks, drawn only from slots the pattern
	/// does not use.
	/// </summary>
	public int blankCount = 3;

	public GameObject hint;

	public GameObject blanks;

	public GameObject previewRoot;

	public Transform GridCenter;

	public bool TestMode;

	public static PCTriGridUnlock instance;

	/// <summary>
	/// Day value the current pattern belongs to, DayOfYear + Year * 366. DayOfYear runs from 1 to
	/// 366, so each calendar day gets its own value. It also seeds Random and is saved under both
	/// mosaic keys.
	/// </summary>
	private int seed;

	/// <summary>
	/// Absolute grid keys of the pattern cells, matched by index to patternTypes;
	/// CheckForPatternMatch treats them as offsets added to a start key.
	/// </summary>
	private List<GridCoordTri> patternOffsets;

	private List<PieceType> patternTypes;

	[Tooltip("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
	public ActionObjectExecutor resetActionListExecutor;

	/// <summary>
	/// Guards InitalizeChallenge so GridInitialize runs once, since a second run would re-add keys
	/// and re-subscribe events. Update does nothing until it is set.
	/// </summary>
	private bool initalized;

	/// <summary>
	/// Maps each tri-grid key to its slot transform; planter 0's first slot is key (0, 0, 0).
	/// </summary>
	public Dictionary<GridCoordTri, Transform> gridLookup = new Dictionary<GridCoordTri, Transform>();

	public List<PieceCount> pieceTypeCount = new List<PieceCount>();

	/// <summary>
	/// Preview hints and blank markers made by GeneratePattern and destroyed by ClearTable.
	/// </summary>
	private List<GameObject> previewObjs = new List<GameObject>();

	public void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Overrides the base Start without calling it, so the base all-planters-correct subscription
	/// is not made; GridInitialize subscribes OnStatusChanged instead.
	/// </summary>
	public override void Start()
	{
	}

	public void Update()
	{
		// Computed every frame. On the first frame after initialization, a saved solve day that is
		// not today also differs, so Reset builds today's pattern.
		int today = DateTime.Now.DayOfYear + DateTime.Now.Year * 366;
		if (initalized && seed != today)
		{
			seed = today;
			Reset();
		}
	}

	public void InitalizeChallenge()
	{
		if (initalized)
		{
			return;
		}
		int today = DateTime.Now.DayOfYear + DateTime.Now.Year * 366;
		// Seed starts as the last day the mosaic was solved, so when that is today no Reset
		// follows and the day stays complete.
		seed = SaveGame.GetInt("DailyMosaicLastUnlock", 0);
		GridInitialize();
		if (today == seed)
		{
			GardenGame.Instance().dailyChallengeComplete = true;
		}
		initalized = true;
	}

	/// <summary>
	/// Builds the pattern for the current seed, then relocks the target executor and clears
	/// completion on every planter. The reset executor and message fire only when the target was
	/// unlocked, that is, when a solved mosaic is replaced.
	/// </summary>
	public void Reset()
	{
		GeneratePattern();
		if (resetActionListExecutor != null && targetAOLExecutor.IsUnlocked())
		{
			resetActionListExecutor.Execute();
			UIManager.Instance().SetPlayerMessage(LocalizationManager.GetTermTranslation("msg_dailyChallengeReset"), 5f, Color.white);
		}
		GardenGame.Instance().dailyChallengeComplete = false;
		targetAOLExecutor.Relock();
		for (int i = 0; i < planters.Length; i++)
		{
			planters[i].UncompleteChallenge();
		}
	}

	/// <summary>
	/// Returns each placed gem's definition to the meta inventory and empties the slots, but only
	/// while today's mosaic is unsolved; each planter's gem state is saved afterwards.
	/// </summary>
	private void GiveBackGems()
	{
		if (GardenGame.Instance().dailyChallengeComplete)
		{
			return;
		}
		for (int i = 0; i < planters.Length; i++)
		{
			for (int j = 0; j < planters[i].childSlots.Count; j++)
			{
				if (planters[i].childPieces[j] != null)
				{
					GamePiece piece = planters[i].childPieces[j].GetComponent<GamePiece>();
					if (piece != null)
					{
						GardenGame.Instance().metaInventory.TryAddItem(piece.pieceDefinition, Vector3.zero, false);
					}
					planters[i].childPieces[j].transform.SetParent(null);
					UnityEngine.Object.Destroy(planters[i].childPieces[j].gameObject);
					planters[i].childPieces[j] = null;
				}
				planters[i].desiredPieceTypes[j] = PieceType.Empty;
			}
			planters[i].SaveGemState();
		}
	}

	public void GeneratePattern()
	{
		// Day the last pattern was generated. When it equals seed, as after a reload on the same
		// day, placed gems and the board are left as they are.
		int lastGenerated = SaveGame.GetInt("DailyMosaicLastGenerated", 0);
		if (!TestMode)
		{
			// Seeding with the day value gives the same pattern on every run that day; TestMode
			// keeps the current random state so each solve gets a new pattern.
			UnityEngine.Random.InitState(seed);
		}
		if (seed != lastGenerated)
		{
			GiveBackGems();
			ClearTable();
		}
		patternOffsets = new List<GridCoordTri>();
		patternTypes = new List<PieceType>();
		List<GridCoordTri> allCoords = new List<GridCoordTri>(gridLookup.Keys);
		List<GridCoordTri> usedCoords = new List<GridCoordTri>();
		// Sampling retries until it hits an unused key, so the pieceTypeCount counts plus
		// blankCount must not exceed gridLookup.Count or the while loops never end.
		foreach (PieceCount item in pieceTypeCount)
		{
			for (int i = 0; i < item.count; i++)
			{
				int index = UnityEngine.Random.Range(0, allCoords.Count);
				GridCoordTri coord = allCoords[index];
				while (patternOffsets.Contains(coord))
				{
					index = UnityEngine.Random.Range(0, allCoords.Count);
					coord = allCoords[index];
				}
				patternOffsets.Add(coord);
				patternTypes.Add(item.type);
				usedCoords.Add(coord);
				Transform slot = gridLookup[coord];
				// Every planter whose childSlots contains the slot gets the wanted type at that
				// slot's index.
				foreach (GamePiece_Planter gemPlanter in planters)
				{
					int slotIndex = gemPlanter.childSlots.IndexOf(slot);
					if (slotIndex >= 0)
					{
						gemPlanter.desiredPieceTypes[slotIndex] = item.type;
					}
				}
				// The preview keeps the slot's layout around GridCenter at 30% scale, flattened in
				// Y; a slot 1 unit east of the center gives a hint 0.3 units east of previewRoot.
				Vector3 offset = (slot.position - GridCenter.position) * 0.3f;
				offset.y = 0f;
				previewObjs.Add(UnityEngine.Object.Instantiate(item.hint, offset + previewRoot.transform.position, slot.rotation, previewRoot.transform));
			}
		}
		// Random.Range with ints excludes the max, so the preview turns 0, 60 or 120 degrees about
		// Y; the pattern keys themselves are not rotated.
		int rotationSteps = UnityEngine.Random.Range(0, 3);
		Quaternion localRotation = previewRoot.transform.localRotation;
		localRotation.eulerAngles = new Vector3(localRotation.eulerAngles.x, rotationSteps * 60, localRotation.eulerAngles.z);
		previewRoot.transform.localRotation = localRotation;
		for (int j = 0; j < blankCount; j++)
		{
			int blankIndex = UnityEngine.Random.Range(0, allCoords.Count);
			GridCoordTri blankCoord = allCoords[blankIndex];
			while (usedCoords.Contains(blankCoord))
			{
				blankIndex = UnityEngine.Random.Range(0, allCoords.Count);
				blankCoord = allCoords[blankIndex];
			}
			Transform blankSlot = gridLookup[blankCoord];
			// Blank markers are parented to the slot, so the child sweep in ClearTable removes
			// them too.
			previewObjs.Add(UnityEngine.Object.Instantiate(blanks, blankSlot.position, blankSlot.rotation, blankSlot));
			usedCoords.Add(blankCoord);
			for (int k = 0; k < planters.Length; k++)
			{
				GamePiece_Planter planter = planters[k];
				for (int l = 0; l < planter.childSlots.Count; l++)
				{
					if (blankSlot == planter.childSlots[l])
					{
						planter.desiredPieceTypes[l] = PieceType.Meta_Dirt;
					}
				}
			}
		}
		SaveGame.SetInt("DailyMosaicLastGenerated", seed);
	}

	/// <summary>
	/// Derives each slot's key from its world offset to planter 0's first slot. x is the X offset;
	/// the other two are signed lengths along axes 30 degrees either side of +Z, each divided by
	/// stepSize and rounded. Example: offset (0, 0, 1) has dot 0.866 with both axes, so distA =
	/// -0.866 and distB = 0.866, giving key (0, 1, -1). It also subscribes OnStatusChanged on each
	/// non-null planter.
	/// </summary>
	public void GridInitialize()
	{
		Vector3 origin = Vector3.zero;
		if (planters.Length > 0 && planters[0].childSlots.Count > 0)
		{
			origin = planters[0].childSlots[0].position;
		}
		foreach (GamePiece_Planter planter in planters)
		{
			if (planter)
			{
				planter.onGemStatusChanged += OnStatusChanged;
				foreach (Transform childSlot in planter.childSlots)
				{
					Vector3 axisA = Quaternion.Euler(0f, 30f, 0f) * new Vector3(0f, 0f, 1f);
					Vector3 axisB = Quaternion.Euler(0f, -30f, 0f) * new Vector3(0f, 0f, 1f);
					Vector3 delta = childSlot.position - origin;
					Vector3 projA = Vector3.Project(delta, axisA);
					float distA = Vector3.Distance(Vector3.zero, projA);
					float dot = Vector3.Dot(axisA, delta);
					if (dot > 0f)
					{
						distA = -distA;
					}
					Vector3 projB = Vector3.Project(delta, axisB);
					float distB = Vector3.Distance(Vector3.zero, projB);
					dot = Vector3.Dot(axisB, delta);
					if (dot < 0f)
					{
						distB = -distB;
					}
					float distX = childSlot.position.x - origin.x;
					GridCoordTri key = new GridCoordTri(Mathf.RoundToInt(distX / stepSize), Mathf.RoundToInt(distB / stepSize), Mathf.RoundToInt(distA / stepSize));
					gridLookup.Add(key, childSlot);
				}
			}
			else
			{
				Debug.LogError("PCTriGridUnlock has a null planter reference", gameObject);
			}
		}
	}

	private void OnStatusChanged(GamePiece_Planter planter)
	{
		StartCoroutine(UpdatePlanterStatus());
	}

	public void ClearTable()
	{
		foreach (GamePiece_Planter planter in planters)
		{
			for (int j = 0; j < planter.childSlots.Count; j++)
			{
				if (planter.childPieces[j] != null)
				{
					planter.childPieces[j].transform.SetParent(null);
					UnityEngine.Object.Destroy(planter.childPieces[j].gameObject);
					planter.childPieces[j] = null;
				}
				planter.desiredPieceTypes[j] = PieceType.Empty;
				for (int k = 0; k < planter.childSlots[j].childCount; k++)
				{
					UnityEngine.Object.Destroy(planter.childSlots[j].GetChild(k).gameObject);
				}
			}
			planter.SaveGemState();
		}
		foreach (GameObject previewObj in previewObjs)
		{
			UnityEngine.Object.Destroy(previewObj);
		}
		previewObjs.Clear();
	}

	/// <summary>
	/// Waits for the end of the frame so piece moves settle before counting. More gems than pattern
	/// cells cannot match, so it stops. Otherwise each grid key is tried as the pattern's anchor,
	/// and the first match marks planters complete, runs each planter's action lists, runs the
	/// target executor and records the day. In TestMode a match instead clears the board and makes
	/// a new pattern.
	/// </summary>
	private IEnumerator UpdatePlanterStatus()
	{
		yield return new WaitForEndOfFrame();
		int gemCount = 0;
		foreach (GamePiece_Planter planter in planters)
		{
			foreach (Transform childSlot in planter.childSlots)
			{
				if (childSlot.GetComponentInChildren<GamePiece>() != null)
				{
					gemCount++;
				}
			}
		}
		// Having fewer gems than cells passes this check, but CheckForPatternMatch then fails on
		// the empty cell.
		if (gemCount > patternOffsets.Count)
		{
			yield break;
		}
		foreach (GridCoordTri key in gridLookup.Keys)
		{
			if (!CheckForPatternMatch(key))
			{
				continue;
			}
			if (TestMode)
			{
				ClearTable();
				GeneratePattern();
				break;
			}
			foreach (GamePiece_Planter planter in planters)
			{
				planter.SetChallengeCompleted(true);
			}
			if (aolSequencePerPlanter.Length > 0)
			{
				foreach (GamePiece_Planter planter in planters)
				{
					for (int i = 0; i < aolSequencePerPlanter.Length; i++)
					{
						if (aolSequencePerPlanter[i].actionList != null)
						{
							if (aolSequencePerPlanter[i].runAsyncronously)
							{
								ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
							}
							else
							{
								yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
							}
						}
					}
				}
			}
			if (targetAOLExecutor)
			{
				targetAOLExecutor.Execute();
			}
			UnlockedDaily();
			break;
		}
	}

	private void UnlockedDaily()
	{
		CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UP, "DailyMosaic");
		EvergardenStats.UpdateStat("DailyMosaics", 1, EvergardenStats.StatType.CUMULATIVE);
		// Saving seed here is what lets InitalizeChallenge mark the day complete after a restart.
		SaveGame.SetInt("DailyMosaicLastUnlock", seed);
		GardenGame.Instance().dailyChallengeComplete = true;
	}

	/// <summary>
	/// Tries rotations 0 to 2. A rotation matches only if every pattern cell, rotated and then
	/// added to startlocation, is a grid key whose slot holds a GamePiece of the wanted type. Gems
	/// outside those cells are not checked here.
	/// </summary>
	private bool CheckForPatternMatch(GridCoordTri startlocation)
	{
		bool pieceMatches = true;
		for (int i = 0; i < 3; i++)
		{
			bool rotationMatches = true;
			for (int j = 0; j < patternOffsets.Count; j++)
			{
				GridCoordTri rotatedOffset = RotateTriCoord(patternOffsets[j], i);
				GridCoordTri key = startlocation + rotatedOffset;
				if (gridLookup.ContainsKey(key))
				{
					Transform slot = gridLookup[key];
					GamePiece piece = slot.GetComponentInChildren<GamePiece>();
					if (piece && piece.mType == patternTypes[j])
					{
						rotationMatches &= pieceMatches;
					}
					else
					{
						rotationMatches = false;
					}
				}
				else
				{
					rotationMatches = false;
				}
			}
			if (rotationMatches)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each step cycles the components, so (x, y, z) becomes (y, z, x). Three steps give back the
	/// original, so callers pass 0 to 2. Example: (0, 1, -1) rotated once is (1, -1, 0).
	/// </summary>
	private GridCoordTri RotateTriCoord(GridCoordTri original, int rotationOffset)
	{
		GridCoordTri result = new GridCoordTri(original.x, original.y, original.z);
		if (rotationOffset >= 0)
		{
			for (int i = 0; i < rotationOffset; i++)
			{
				int x = result.x;
				int y = result.y;
				int z = result.z;
				result.x = y;
				result.y = z;
				result.z = x;
			}
		}
		else
		{
			Debug.LogError("Can't do negative rotations");
		}
		return result;
	}

	private void OnDestroy()
	{
		// Clears the static handle so it no longer refers to this destroyed component.
		instance = null;
	}
}
