// The debug tools' part: the analytics keeper and the debug-screen button on the UI; the camera effects and the
// scene objects the debug screen toggles by name in World1.
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    public static partial class Content
    {
        static partial void MenuScene_Debug(UIManager manager, GameObject ui)
        {
            Child("Analytics", ui).AddComponent<CylelinAnalytics>();
            Btn("BTN_DebugScreen", ui, manager.PressedDebugScreen);
        }

        static partial void World1_Debug()
        {
            GameObject camera = GameObject.Find("Main Camera");
            camera.AddComponent<PostEffectsBase>();
            camera.AddComponent<ScreenSpaceAmbientOcclusion>();
            if (!camera.GetComponent<PostProcessLayer>())
            {
                camera.AddComponent<PostProcessLayer>();
            }
            new GameObject("WaterPlane");
            new GameObject("Meta1_WaterPiece1");
            new GameObject("Meta1_WaterPiece1");
            new GameObject("PollenParticles").AddComponent<ParticleSystem>();
            new GameObject("SunLight (1)").AddComponent<Light>();
            new GameObject("BounceLight (1)").AddComponent<Light>();
            Child("Projector", new GameObject("LeafShadowProjectors")).AddComponent<Projector>();
        }
    }
}
