// Stand-in for Unity's Material, Shader, Mesh and Sprite (UnityEngine): property values kept in dictionaries, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Matrix4x4> m_Matrices = new Dictionary<string, Matrix4x4>();

        public Shader shader;
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Ints = new Dictionary<string, int>(source.m_Ints);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Vectors = new Dictionary<string, Vector4>(source.m_Vectors);
            m_Matrices = new Dictionary<string, Matrix4x4>(source.m_Matrices);
        }

        public void SetColor(string name, Color value)
        {
            m_Colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Vectors[name] = value;
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            m_Matrices[name] = value;
        }

        public Color GetColor(string name)
        {
            return Get(m_Colors, name);
        }

        private static T Get<T>(Dictionary<string, T> values, string name)
        {
            T value;
            values.TryGetValue(name, out value);
            return value;
        }
    }

    public class Mesh : Object
    {
    }

    public class Sprite : Object
    {
    }
}
