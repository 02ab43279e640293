/*
 * Counts frames, and once more than a second has passed, shows that count as FPS in a label near
 * the bottom-left corner.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private int frames = 0;
	private float lastMeasureTime = 0f;
	private float fpsLastSecond = 0;

	void Update()
	{
		frames++;
		if (Time.realtimeSinceStartup - lastMeasureTime > 1.0)
		{
			fpsLastSecond = frames;
			lastMeasureTime = Time.realtimeSinceStartup;
			frames = 0;
		}
	}

	void OnGUI()
	{
		// Set the color of the GUI Labels (optional)
		GUI.color = Color.white;

		GUILayout.BeginArea(new Rect(10f, Screen.height-55, 250f, 55f));
			GUILayout.Label(fpsLastSecond + " FPS");
		GUILayout.EndArea();
	}
}
