/*
 * Debug overlay that, on Start, gathers every ActionObjectExecutor in the loaded scene and shows
 * each as a button in a scrolling immediate-mode GUI. Pressing a button destroys this overlay's
 * GameObject and runs that executor. The list is captured once at Start, so executors created
 * later are not shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class AOLDebugManager : MonoBehaviour
{
    private static GUISkin guiSkin;
    private Vector2 scrollPosition;
    /// <summary>
    /// Reference screen height: OnGUI scales the whole GUI uniformly by Screen.height / 768, so on
    /// a 1080-pixel-tall screen everything is drawn 1.40625 times larger.
    /// </summary>
    private float native_height = 768;

    private List<ActionObjectExecutor> allExecutors = new List<ActionObjectExecutor>();

    private void Start()
    {
        guiSkin = Resources.Load<GUISkin>("DebugGUISkin");
        allExecutors.AddRange(FindObjectsOfType<ActionObjectExecutor>());
    }

    void OnGUI()
    {
        // *** IMMEDIATE GUI  ***
        // Grab a reference to whatever native resolution the art assets used.
        float scale = Screen.height / native_height;

        // Make a Matrix4x4 containing an appropriate transform.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(scale, scale, 1.0f));

        GUI.skin = guiSkin;

        Rect r = new Rect(10, 20, 700, 5000);
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginVertical();

        if (GUILayout.Button("Exit"))
        {
            Destroy(this);
        }

        for (int i = 0; i < allExecutors.Count; ++i)
        {
            if (GUILayout.Button(allExecutors[i].name))
            {
                Destroy(this.gameObject);
                allExecutors[i].Execute();
            }
        }

        GUILayout.EndVertical();
        GUI.skin = null;
        GUILayout.EndScrollView();
    }
}
