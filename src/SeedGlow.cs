/*
 * Makes every seed share one emissive material whose emission pulses between its starting color
 * and a brighter one. The first seed with a MeshRenderer builds the shared material, switches all
 * seeds to it and starts the pulse; later seeds only switch.
 */
using UnityEngine;
using System.Collections;

public class SeedGlow : MonoBehaviour {
	static Color glowMax;
	static Color glowMin;
	public static Material sharedGlowMaterial;
	static bool initializedGlobalMaterial = false;

	bool swappedMaterial = false;

	private static float glowAddColor = 0.2f;

	public static void StaticReset()
	{
		initializedGlobalMaterial = false;
	}

	// Use this for initialization
	void Start ()
	{
		var ren = GetComponent<MeshRenderer>();
		if (!initializedGlobalMaterial && ren)
		{
			initializedGlobalMaterial = true;
			// Reading .material yields a per-renderer copy; that copy becomes the one material all
			// seeds share, so a single SetColor lights them all.
			sharedGlowMaterial = ren.material;
			glowMin = sharedGlowMaterial.GetColor("_EmissionColor");
			glowMax = glowMin + new Color(glowAddColor, glowAddColor, glowAddColor);
			
			
			SeedGlow[] seedGlows = FindObjectsOfType<SeedGlow>();
			foreach (SeedGlow glow in seedGlows)
			{
				glow.SwapMaterial(sharedGlowMaterial);
			}

			if (BoardHandler.Instance())
			{
				// The pulse runs on the board handler's object rather than a seed; with no board
				// handler, seeds keep their starting emission.
				BoardHandler.Instance().StartCoroutine(DoGlow(sharedGlowMaterial));
			}
		}
		
		if (sharedGlowMaterial)
		{
			SwapMaterial(sharedGlowMaterial);
		}
	}

	void SwapMaterial(Material sharedMat)
	{
		if (!swappedMaterial)
		{
			var ren = GetComponent<MeshRenderer>();
			if (ren)
			{
				ren.sharedMaterial = sharedMat;
			}
			swappedMaterial = true;
		}
	}

	IEnumerator DoGlow(Material mat)
	{
		while (true)
		{
            // pct swings from 1 to 0 and back every π seconds: at t=0 it is 1 (glowMax), at t≈1.57
            // it is 0 (glowMin).
            float pct = (Mathf.Cos(Time.time * 2.0f) / 2.0f) + 0.5f;

			Color curGlow = Color.Lerp(glowMin, glowMax, pct);
			mat.SetColor("_EmissionColor", curGlow);
			yield return null;
		}
	}
}
