// Stand-in for the Unity engine: textures as RGBA pixels, JPEG files, materials, blits and meshes.
// Renders no art: a RenderTexture stays blank (white) unless blitted to. JPEG work is handed on to StbImageWriteSharp and StbImageSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public class Texture : Object
    {
        public int width, height;
        internal byte[] pixels;

        internal Texture(int width, int height, byte fill)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
            Array.Fill(pixels, fill);
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height, 0) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // Copies a region of RenderTexture.active into this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            for (int y = 0; y < source.height; y++) {
                for (int x = 0; x < source.width; x++) {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < active.width && sy < active.height && dx < width && dy < height)
                        Array.Copy(active.pixels, (sy * active.width + sx) * 4, pixels, (dy * width + dx) * 4, 4);
                }
            }
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (MemoryStream stream = new MemoryStream()) {
                new ImageWriter().WriteJpg(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
                return stream.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = image.Data;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) : base(width, height, 255) { }
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Color color = new Color(1, 1, 1, 1);
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public static class Graphics
    {
        // Writes the source tinted by the material's colour into the destination, which becomes the active one.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            // Here each byte is only multiplied by the material colour's channel, repeating the
            // source if it is smaller, while Unity draws the source through the material's shader.
            float[] tint = { mat.color.r, mat.color.g, mat.color.b, mat.color.a };
            for (int i = 0; i < dest.pixels.Length; i++) dest.pixels[i] = (byte)(source.pixels[i % source.pixels.Length] * tint[i % 4]);
            RenderTexture.active = dest;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    // Reads a file:/// URL from disk.
    public class WWW : IDisposable
    {
        byte[] bytes;
        public WWW(string url) => bytes = File.ReadAllBytes(url.StartsWith("file:///") ? url.Substring("file:///".Length) : url);
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public void Dispose() { }
    }
}
