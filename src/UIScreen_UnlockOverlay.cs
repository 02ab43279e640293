/*
 * Shows an unlock announcement. It fills the three labels, blurs the world camera and places a new
 * copy of the given prefab at previewRoot's origin. Dismiss turns the blur off, hides the overlay
 * and destroys that copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_UnlockOverlay : MonoBehaviour
{
	public Text headerLabel;
	public Text contentLabel;
	public Text descriptionLabel;
	public Transform previewRoot;

	GameObject previewObject;

	public void EnableWithTextAndPrefab(string header, string content, string description, GameObject displayObjectPrefab)
	{
		headerLabel.text = header;
		contentLabel.text = content;
		descriptionLabel.text = description;

		MetaWorldCamera.Instance().EnableBlur(true);

		previewObject = Instantiate(displayObjectPrefab, previewRoot);
		previewObject.transform.localPosition = Vector3.zero;

		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		MetaWorldCamera.Instance().EnableBlur(false);
		gameObject.SetActive(false);
		Destroy(previewObject);
	}
}
