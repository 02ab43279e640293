/*
 * Cycles a Projector's _ShadowTex through the frames array at fps frames per second, wrapping back
 * to the first frame after the last.
 */
using UnityEngine;

public class AnimatedProjector : MonoBehaviour
{
    public float fps = 30.0f;
    public Texture2D[] frames;

    private int frameIndex;
    private Projector projector;

    void Start()
    {
        projector = GetComponent<Projector>();
        NextFrame();
        // Frame 0 is shown at once in Start, then NextFrame repeats every 1/fps seconds; at 30 fps
        // that is about 0.033 seconds.
        InvokeRepeating("NextFrame", 1 / fps, 1 / fps);
    }

    void NextFrame()
    {
        projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
        frameIndex = (frameIndex + 1) % frames.Length;
    }
}
