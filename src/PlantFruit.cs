/*
 * Shows or hides the fruit child object.
 */
using UnityEngine;

public class PlantFruit : MonoBehaviour
{
	public Transform fruit;

	public void SetState(bool showFruit)
	{
		fruit.gameObject.SetActive(showFruit);
	}
}
