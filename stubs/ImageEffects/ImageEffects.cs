// Stand-in for Unity's legacy Standard Assets image effects (UnityStandardAssets.ImageEffects): plain components, render nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material m_Material;

        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }

    public class PostEffectsBase : MonoBehaviour
    {
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }
}
