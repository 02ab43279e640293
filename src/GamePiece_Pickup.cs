/*
 * Handles an item pickup that sits on a board tile and adds its item to the player's inventory
 * when clicked. InitAndDropIntoBoard stacks the pickup on a target piece, builds a preview model
 * and starts a coroutine that arcs the preview from a spawn point down to its resting spot.
 */
using System.Collections;
using UnityEngine;

public class GamePiece_Pickup : GamePiece
{
	private GamePieceDefinition pickupPieceDef;

	public Transform previewRoot;

	public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
	{
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		if (type == GameplayEventType.OnMouseClick)
		{
			if (BoardHandler.Instance().inventory.TryAddItem(pickupPieceDef, transform.position))
			{
				// The pickup leaves the board only if the inventory accepted the item; the
				// selection is cleared either way.
				BoardHandler.Instance().grid.DestroyGridObject(gameObject);
			}
			WorldInteraction.Instance().ForceDeselectObject();
		}
	}

	public void InitAndDropIntoBoard(GamePieceDefinition pieceDef, Vector3 spawnLocation, GamePiece targetGridPiece)
	{
		pickupPieceDef = pieceDef;
		GamePiece spawnPrefab = pieceDef.spawnPrefab;
		GameObject previewPrefab = pieceDef.uiOverridePrefab;
		// Falls back to the spawned piece's own model when the definition has no UI override
		// prefab.
		if (previewPrefab == null)
		{
			previewPrefab = spawnPrefab.gameObject;
		}
		gridLocation = targetGridPiece.gridLocation;
		targetGridPiece.SetStackedGamePiece(gameObject, true);
		gameObject.transform.localRotation = Quaternion.identity;
		GameObject preview = Object.Instantiate(previewPrefab, previewRoot);
		preview.tag = "Untagged";
		preview.transform.SetPositionAndRotation(previewRoot.position, previewRoot.rotation);
		// The end point is previewRoot's resting position read before the coroutine moves it to
		// the spawn location.
		StartCoroutine(DropIntoPlace(previewRoot, spawnLocation, previewRoot.position));
	}

	private IEnumerator DropIntoPlace(Transform moveTransform, Vector3 spawnLocation, Vector3 endLocation)
	{
		// Counts as a running action for the whole drop; the selection is cleared after one frame
		// and again after 0.25 s.
		IncrementActionCount();
		moveTransform.position = spawnLocation;
		yield return null;
		WorldInteraction.Instance().ForceDeselectObject();
		yield return new WaitForSeconds(0.25f);
		WorldInteraction.Instance().ForceDeselectObject();
		float time = 0f;
		float lerpTime = 0.75f;
		while (time < lerpTime)
		{
			time += Time.deltaTime;
			float t = Mathf.Clamp(time / lerpTime, 0f, 1f);
			moveTransform.position = Parabola(spawnLocation, endLocation, 2f, t);
			yield return null;
		}
		DecrementActionCount();
	}

	/// <summary>
	/// The arc term is zero at t = 0 and t = 1 and reaches height at t = 0.5. For height 2 at t =
	/// 0.5 it gives -2 + 4 = 2, added to the linear blend of the start and end heights; x and z
	/// move in a straight line.
	/// </summary>
	public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
	{
		System.Func<float, float> arc = delegate(float x)
		{
			return -4f * height * x * x + 4f * height * x;
		};
		Vector3 straight = Vector3.Lerp(start, end, t);
		return new Vector3(straight.x, arc(t) + Mathf.Lerp(start.y, end.y, t), straight.z);
	}
}
