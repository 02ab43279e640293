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
			if (BoardHandler.Instance().inventory.TryAddItem(pickupPieceDef, base.transform.position))
			{
				BoardHandler.Instance().grid.DestroyGridObject(base.gameObject);
			}
			WorldInteraction.Instance().ForceDeselectObject();
		}
	}

	public void InitAndDropIntoBoard(GamePieceDefinition pieceDef, Vector3 spawnLocation, GamePiece targetGridPiece)
	{
		pickupPieceDef = pieceDef;
		GamePiece spawnPrefab = pieceDef.spawnPrefab;
		GameObject gameObject = pieceDef.uiOverridePrefab;
		if (gameObject == null)
		{
			gameObject = spawnPrefab.gameObject;
		}
		gridLocation = targetGridPiece.gridLocation;
		targetGridPiece.SetStackedGamePiece(base.gameObject, true);
		base.gameObject.transform.localRotation = Quaternion.identity;
		GameObject gameObject2 = Object.Instantiate(gameObject, previewRoot);
		gameObject2.tag = "Untagged";
		gameObject2.transform.SetPositionAndRotation(previewRoot.position, previewRoot.rotation);
		Vector3 position = previewRoot.position;
		StartCoroutine(DropIntoPlace(previewRoot, spawnLocation, position));
	}

	private IEnumerator DropIntoPlace(Transform moveTransform, Vector3 spawnLocation, Vector3 endLocation)
	{
		IncrementActionCount();
		Vector3 startLoc = spawnLocation;
		moveTransform.position = startLoc;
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
			Vector3 position = Parabola(spawnLocation, endLocation, 2f, t);
			moveTransform.position = position;
			yield return null;
		}
		DecrementActionCount();
	}

	public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
	{
		System.Func<float, float> func = delegate(float x)
		{
			float num2 = -4f * height;
			return num2 * x * x + 4f * height * x;
		};
		Vector3 vector = Vector3.Lerp(start, end, t);
		return new Vector3(vector.x, func(t) + Mathf.Lerp(start.y, end.y, t), vector.z);
	}
}
