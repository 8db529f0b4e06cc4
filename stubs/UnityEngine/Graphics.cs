// Stand-in for Unity's textures, sprites, SpriteRenderer and Resources: pixels live in memory, PNGs load with StbImageSharp.
using System;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum SpritePackingMode { Tight, Rectangle }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    // An RGBA32 texture: rows from the bottom, as Unity counts them.
    public class Texture2D : Object
    {
        Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }

        // Stored as 8-bit channels, so values are clamped and rounded as Unity's RGBA32 texture does.
        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = new Color(Byte(color.r), Byte(color.g), Byte(color.b), Byte(color.a));
        }

        static float Byte(float v) { return Mathf.Round(Mathf.Clamp01(v) * 255f) / 255f; }

        // Unity uploads the pixels to the GPU here; the pixels in memory are already what GetPixel reads.
        public void Apply() { }

        // PNG bytes decoded by stb, whose rows come top first.
        internal static Texture2D FromPng(byte[] bytes, string name)
        {
            ImageResult image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height) { name = name };
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    byte[] d = image.Data;
                    texture.pixels[y * image.Width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            return texture;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public float pixelsPerUnit { get; private set; }
        /// <summary>
        /// Always false in this stub; Unity's Sprite.packed is true for a sprite that has been
        /// packed into an atlas.
        /// </summary>
        public bool packed { get { return false; } }
        public SpritePackingMode packingMode { get { return SpritePackingMode.Rectangle; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot argument is ignored, so this stub's Sprite has no pivot; Unity's
            // Sprite.Create stores it and exposes it through Sprite.pivot.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    // Loads PNGs from the Resources folder next to the program.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only a .png file is looked for, and a miss gives null; Unity's Resources.Load finds
            // any imported asset under a Resources folder, whatever its source file type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(file), Path.GetFileName(path));
            if (typeof(T) == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                sprite.name = texture.name;
                return sprite as T;
            }
            return texture as T;
        }
    }
}
