/*
 * Renders 3D game pieces into 2D icon textures with a camera rig loaded from Resources, and caches
 * each result. Instance creates the rig on first use, keeps it across scene loads and runs Init to
 * capture the camera's target texture, which GetIcon reads from. GetIcon renders a definition only
 * on its first request and serves later requests from the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GamePieceIconManager : MonoBehaviour
{
	/// <summary>
	/// Keyed by definition asset; entries are only ever added, so each icon lasts as long as the
	/// rig.
	/// </summary>
	Dictionary<GamePieceDefinition, Texture2D> icons = new Dictionary<GamePieceDefinition, Texture2D>();

    public Camera renderCamera;
    RenderTexture renderTex;


	static GamePieceIconManager instance;
	public static GamePieceIconManager Instance()
	{
		if(instance == null)
		{
			var iconPFB = Resources.Load<GameObject>("Prefabs/IconRenderRig");
			GameObject instGO = GameObject.Instantiate(iconPFB);
			DontDestroyOnLoad(instGO);
			instance = instGO.GetComponentInChildren<GamePieceIconManager>();
			instance.Init();
		}
		return instance;
	}

	void Init()
	{
		renderTex = renderCamera.targetTexture;
	}


	public Texture GetIcon(GamePieceDefinition gp)
	{
		Texture2D foundTexture = null;
		if (icons.TryGetValue(gp, out foundTexture))
		{
            return foundTexture;
		}

        // The piece is placed 1.5 units ahead of the rig, then the rig is moved so the piece's
        // bounds centre sits 3 units ahead of it.
        Vector3 spawnPos = transform.position + transform.forward * 1.5f;

        var piece = Instantiate(gp.uiOverridePrefab ? gp.uiOverridePrefab : gp.spawnPrefab.gameObject, spawnPos, Quaternion.identity);

		piece.transform.localScale = new Vector3(gp.uiPrefabScale, gp.uiPrefabScale, gp.uiPrefabScale);

		piece.transform.Rotate(new Vector3(0,90,0));

		// The box starts as a zero-size point at the pivot, so the pivot is always inside the
		// final bounds.
		Bounds pieceBounds = new Bounds(piece.transform.position, Vector3.zero);

		foreach (var r in piece.GetComponentsInChildren<Renderer>())
		{
            pieceBounds.Encapsulate(r.bounds);
		}

        transform.position = pieceBounds.center - transform.forward * 3;


        renderTex.DiscardContents();
        // ReadPixels copies from RenderTexture.active, so it must point at the camera's texture
        // before reading and is cleared again afterwards.
        RenderTexture.active = renderTex;
        renderCamera.Render();

        var tex2Output = new Texture2D(renderTex.width, renderTex.height, TextureFormat.RGBA32, false);
        tex2Output.ReadPixels(new Rect(0, 0, tex2Output.width, tex2Output.height), 0, 0);
        tex2Output.Apply();

        RenderTexture.active = null;

        // Destroyed at once rather than at frame end, so it cannot appear in a later render in the
        // same frame.
        DestroyImmediate(piece);


		icons[gp] = tex2Output;

		return tex2Output;
	}
}
