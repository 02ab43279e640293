// Stand-in for Unity's textures (UnityEngine): Texture2D keeps real pixels and encodes real image files; RenderTexture holds
// no image (nothing is rendered), so reading it gives opaque black.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAFloat = 20
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width;
            base.height = height;
            format = textureFormat;
            m_Pixels = new Color[width * height];
            Color blank = hasAlpha ? Color.clear : Color.black;
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = blank;
            }
        }

        public TextureFormat format { get; private set; }

        private bool hasAlpha
        {
            get { return format != TextureFormat.RGB24; }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                m_Pixels[y * width + x] = Stored(color);
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])m_Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("SetPixels called with invalid number of pixels in the array");
                return;
            }
            for (int i = 0; i < colors.Length; i++)
            {
                m_Pixels[i] = Stored(colors[i]);
            }
        }

        // Copies from the active render texture (or the screen); nothing is ever rendered, so the area reads as opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = destY; y < destY + h; y++)
            {
                for (int x = destX; x < destX + w; x++)
                {
                    SetPixel(x, y, Color.black);
                }
            }
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public byte[] EncodeToPNG()
        {
            return ImageEncoding.Png(width, height, m_Pixels, hasAlpha);
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            return ImageEncoding.Jpg(width, height, m_Pixels, quality);
        }

        public byte[] EncodeToEXR()
        {
            return ImageEncoding.Exr(width, height, m_Pixels, hasAlpha);
        }

        private Color Stored(Color color)
        {
            if (!hasAlpha)
            {
                color.a = 1f;
            }
            return color;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            base.width = width;
            base.height = height;
        }

        public void DiscardContents()
        {
        }
    }
}
