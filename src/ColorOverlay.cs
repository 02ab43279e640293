/*
 * A camera image effect that copies the source image to the destination through the base class
 * material, with its _Color set to the chosen colour.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Color Overlay")]
public class ColorOverlay : ImageEffectBase {

    public Color color;

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetColor("_Color", color);
        Graphics.Blit(source, destination, material);
    }
}
