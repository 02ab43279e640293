// Stand-in for Unity's renderers, TextMesh, Projector, Light, RenderSettings, CanvasGroup, Graphics and Gizmos (UnityEngine,
// UnityEngine.Rendering): materials, colours and settings are kept, nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

        // No mesh data: the renderer is taken to cover a unit cube scaled by its transform.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetSlot(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Instanced(0) : null; }
            set { SetSlot(0, value); }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Instanced(i);
                }
                return result;
            }
            set { sharedMaterials = value; }
        }

        private void SetSlot(int index, Material value)
        {
            Material[] copy = new Material[System.Math.Max(m_Materials.Length, index + 1)];
            m_Materials.CopyTo(copy, 0);
            copy[index] = value;
            m_Materials = copy;
        }

        // Reading material(s) gives this renderer its own copy of each shared material, once.
        private Material Instanced(int index)
        {
            Material current = m_Materials[index];
            if (current == null || current.instanceOwner == this)
            {
                return current;
            }
            Material copy = new Material(current);
            copy.name = current.name + " (Instance)";
            copy.instanceOwner = this;
            SetSlot(index, copy);
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;

        static RenderSettings()
        {
            Reset();
        }

        internal static void Reset()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        internal static void Reset()
        {
            color = Color.white;
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
