// Stand-in for the Unity engine (not the real thing): textures, sprites, materials, clips and other art, blank by default.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// Pixels are kept row by row from the bottom row up.
    public class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mipChain arguments are ignored. Every texture holds plain Color
            // values whatever format is asked.
            Resize(width, height);
        }

        internal Texture2D() : this(1, 1) { }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        /// <summary>
        /// Copies as many colors as fit. Unity instead rejects an array whose length does not match
        /// the texture.
        /// </summary>
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// Does nothing, since the pixels array is what later reads see. Unity uploads the pixels
        /// to the GPU here.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// Reads a block of the active render target (a blank screen without one) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (dx >= width || dy >= height) continue;
                    pixels[dy * width + dx] = from != null && sx < from.width && sy < from.height ? from.pixels[sy * from.width + sx] : Color.black;
                }
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            // On unreadable data this returns false and leaves the texture as it was. Unity
            // replaces it with a small error image.
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }

        byte[] Bytes()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (var s = new MemoryStream())
            {
                new ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality);
                return s.ToArray();
            }
        }

        public byte[] EncodeToPNG()
        {
            using (var s = new MemoryStream())
            {
                new ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s);
                return s.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { if (active == temp) active = null; }

        internal void Fill(Color c) { Array.Fill(pixels, c); }

        /// Draws texture (nearest pixel) over the part of this target that rect covers in GL's pixel matrix.
        internal void Draw(Rect rect, Texture texture)
        {
            var src = texture as Texture2D;
            if (src == null) return;
            var m = GL.matrix;
            int x0 = (int)((rect.x - m.x) / m.width * width), x1 = (int)((rect.x + rect.width - m.x) / m.width * width);
            int y0 = (int)((rect.y - m.y) / m.height * height), y1 = (int)((rect.y + rect.height - m.y) / m.height * height);
            for (int y = Math.Max(0, Math.Min(y0, y1)); y < Math.Min(height, Math.Max(y0, y1)); y++)
                for (int x = Math.Max(0, x0); x < Math.Min(width, x1); x++)
                {
                    int sx = (x - x0) * src.width / Math.Max(1, x1 - x0), sy = (y - Math.Min(y0, y1)) * src.height / Math.Max(1, Math.Abs(y1 - y0));
                    pixels[y * width + x] = src.pixels[sy * src.width + sx];
                }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Sprite() : this(new Texture2D(1, 1)) { }
        Sprite(Texture2D t) { texture = t; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, so the sprite always shows the whole texture. Unity
            // cuts out the rect.
            return new Sprite(texture);
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source) { foreach (var p in source.properties) properties[p.Key] = p.Value; name = source.name; }

        /// A property the material has: one its shader would define, that is, one the host or a script has set.
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }

        T Get<T>(string key) { object v; return properties.TryGetValue(key, out v) ? (T)v : default(T); }

        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_ST.offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return Get<Vector2>(propertyName + "_ST.offset"); }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { properties["_MainTex"] = value; } }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object { }

    public class AssetBundle : Object { }

    [Serializable]
    public struct Hash128 { }

    public static class Resources
    {
        /// Every path holds a blank asset of the asked type, named after the path.
        public static T Load<T>(string path) where T : Object
        {
            // Never gives null. Unity returns null for a path that holds no asset.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }

        /// <summary>
        /// Finishes at once, whereas Unity unloads asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }
}
