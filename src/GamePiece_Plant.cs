/*
 * Runs a plant piece that has two states, mature (with visible fruit) and immature. A mature plant
 * can merge with a mature plant of the same type into the next plant level, or it can spend its
 * fruit to seed a new immature plant on an empty tile. Growth events turn an immature plant mature
 * again, animating the fruit.
 */
using System.Collections;
using UnityEngine;

public class GamePiece_Plant : GamePiece
{
	public GamePiece nextPlantLevelPrefab;

	/// <summary>
	/// Starts mature; seeding sets both the parent plant and the new seedling to immature.
	/// </summary>
	private bool isMature = true;

	public override void PostSpawnInit(HexGrid grid)
	{
		base.PostSpawnInit(grid);
		// The merge interaction calls StartSmear on this BendController.
		gameObject.AddComponent<BendController>();
	}

	public override bool CanInteractWith(GamePiece other)
	{
		// During a tutorial, only pieces whose top-most parent has the "tutorial" tag can be
		// targeted.
		if (GlobalSceneState.GetInstance().IsTutorial() && other.ParentMostGamePiece().specialTag != "tutorial")
		{
			return false;
		}
		// A merge needs both plants mature, of the same type, and this plant to have a next level.
		if (other.mType == mType && isMature && other.IsMaturePlant() && nextPlantLevelPrefab != null)
		{
			return true;
		}
		// Reseeding onto an empty tile only needs this plant to be mature.
		if (other.mType == PieceType.None && IsMaturePlant())
		{
			return true;
		}
		return false;
	}

	public override bool CanBeSelected()
	{
		return bCanBeSelected && IsMaturePlant();
	}

	public override void DoInteraction(GamePiece other)
	{
		if (other.mType == PieceType.None)
		{
			// Seeds with the first prefab in the game definition's plant list, whatever this
			// plant's type.
			GamePiece_Plant seedling = myGrid.SpawnGamePiece(other.gridLocation, BoardHandler.Instance().gameDef.mPlantPrefabs[0]) as GamePiece_Plant;
			if (seedling)
			{
				seedling.SetIsMature(false, false);
			}
			SetIsMature(false, false);
			AudioManager.Instance().Event_PlantPlaced(seedling.transform.position);
			StartCoroutine(DoReseedAnimation(seedling.transform.position));
			CylelinAnalytics.AddToCumulativeStat(EvergardenStats.pieceNames[(int)seedling.mType], 1f);
		}
		else if (other.IsMaturePlant())
		{
			Vector3 position = other.transform.position;
			other.RecycleHighlightPiece();
			GamePiece otherPiece = other.gameObject.GetComponent<GamePiece>();
			if (otherPiece)
			{
				otherPiece.OnGameplayEvent(GameplayEventType.CustomEventName, otherPiece.myGrid, "combineTarget");
			}
			// The target goes after 0.5 s and this plant after 0.3 s, while the smear animation
			// moves toward the target's old position.
			myGrid.DestroyGridObject(other.gameObject, false, 0.5f);
			GamePiece combinedPlant = myGrid.SpawnGamePiece(other.gridLocation, nextPlantLevelPrefab);
			combinedPlant.OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "combined");
			float time = 0.3f;
			GetComponent<BendController>().StartSmear(position, time);
			RecycleHighlightPiece();
			myGrid.DestroyGridObject(gameObject, false, time);
			CylelinAnalytics.AddToCumulativeStat(EvergardenStats.pieceNames[(int)combinedPlant.mType], 1f);
		}
	}

	public void SetIsMature(bool mature, bool animateGrowth, bool triggerGlowEvent = false, float seedGrowDelay = 0f)
	{
		if (myFruit)
		{
			// With animated growth and a positive delay, the fruit stays hidden now and
			// AnimateFruitGrowth shows it after the delay. Otherwise the fruit is visible exactly
			// when mature.
			bool growsLater = animateGrowth && seedGrowDelay > 0f;
			myFruit.SetActive(mature && !growsLater);
		}
		isMature = mature;
		if (animateGrowth && myFruit)
		{
			StartCoroutine(AnimateFruitGrowth(triggerGlowEvent, seedGrowDelay));
		}
	}

	protected IEnumerator AnimateFruitGrowth(bool triggerGlowEvent, float growDelay)
	{
		if (growDelay > 0f)
		{
			yield return new WaitForSeconds(growDelay);
		}
		myFruit.SetActive(true);
		float growTime = 0.75f;
		if (triggerGlowEvent)
		{
			OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "growSeed");
		}
		float time = 0f;
		while (time < growTime)
		{
			// Scales the fruit from 0 to 1 over 0.75 s; the last loop frame can stop short of 1,
			// so the scale is set to one afterwards.
			float scale = Mathf.Lerp(0f, 1f, time / growTime);
			myFruit.transform.localScale = new Vector3(scale, scale, scale);
			time += Time.deltaTime;
			yield return null;
		}
		myFruit.transform.localScale = Vector3.one;
	}

	public void DoGrowth()
	{
		// Only immature plants grow; a mature plant is left unchanged.
		if (!IsMaturePlant())
		{
			SetIsMature(true, true, triggerGlowEvent: true);
			EffectsUtilities.PlayFX(GardenGame.Instance().fx_plantGrowthPrefab, transform.position);
		}
	}

	public override bool IsMaturePlant()
	{
		return isMature;
	}

	private IEnumerator DoReseedAnimation(Vector3 seedTargetPos)
	{
		if (myFruit)
		{
			GameObject fruitCopy = Object.Instantiate(myFruit);
			fruitCopy.SetActive(true);
			fruitCopy.transform.SetParent(null);
			float lerpTime = 0.25f;
			Vector3 startPos = myFruit.transform.position;
			// The Bezier control point sits 1.5 units above the midpoint, so the fruit copy arcs
			// for 0.25 s before being destroyed.
			Vector3 midPoint = (seedTargetPos + startPos) * 0.5f + Vector3.up * 1.5f;
			StartCoroutine(InterpolateOnCurve(startPos, midPoint, seedTargetPos, fruitCopy.transform, lerpTime));
			yield return new WaitForSeconds(lerpTime);
			Object.Destroy(fruitCopy);
		}
	}

	private IEnumerator InterpolateOnCurve(Vector3 startPos, Vector3 midPoint, Vector3 endPoint, Transform moveTransform, float lerpTime)
	{
		float time = 0f;
		while (time < lerpTime)
		{
			time += Time.deltaTime;
			// t is capped at 1, so the final frame lands on the end point.
			float t = Mathf.Min(1f, time / lerpTime);
			moveTransform.position = BezierCurve.GetPoint(startPos, midPoint, endPoint, t);
			yield return null;
		}
	}

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		switch (type)
		{
		case GameplayEventType.GrowStarted:
			DoGrowth();
			break;
		}
	}

	public void AOLMSG_EndTutorial()
	{
		BoardHandler.Instance().EndTutorial();
	}
}
