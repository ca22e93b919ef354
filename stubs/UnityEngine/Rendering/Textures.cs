// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat and FilterMode (engine not rebuilt): an image kept as an
// array of colours in memory; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;

        internal Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            name = "";
        }

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }
    }

    public class Texture2D : Texture
    {
        [SerializeField] private TextureFormat m_Format;
        [SerializeField] private Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            if (width < 0 || height < 0)
                throw new ArgumentException("Texture2D: width and height must not be negative");
            m_Format = textureFormat;
            m_Pixels = new Color[width * height];
        }

        /// <summary>Replaces every pixel, row by row from the bottom left; the array must hold width × height colours.</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
            {
                Debug.LogError("Texture2D.SetPixels: size of data to be filled was " + (colors == null ? 0 : colors.Length)
                    + ", expected " + m_Pixels.Length);
                return;
            }
            for (int i = 0; i < colors.Length; i++)
                m_Pixels[i] = Store(colors[i]);
        }

        /// <summary>The engine uploads the pixels to the graphics card here; this stand-in draws nothing, so the pixels set are already final.</summary>
        public void Apply()
        {
        }

        // The 32-bit formats keep one byte per channel: values are clamped to 0..1 and rounded to 1/255.
        private Color Store(Color c)
        {
            return new Color(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
        }

        private static float Byte(float v)
        {
            if (float.IsNaN(v) || v <= 0f)
                return 0f;
            if (v >= 1f)
                return 1f;
            return (float)Math.Round(v * 255f) / 255f;
        }
    }
}
