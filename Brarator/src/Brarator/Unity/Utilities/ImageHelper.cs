/*
 * Texture utilities: wrapping a texture in a centred sprite, copying a render texture into a
 * readable Texture2D, alpha-compositing three textures of the same size on the CPU, and resizing a
 * texture in place by drawing it scaled on the GPU and reading the result back.
 */
using UnityEngine;

namespace Brarator.Unity.Utilities
{
    public static class ImageHelper
    {
        public static Sprite CreateSprite(Texture2D texture)
        {
            // Uses the whole texture with a centred pivot; pixels-per-unit is left at Unity's
            // default.
            Sprite sprite = Sprite.Create(
                texture, 
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
            // Changes the texture that was passed in, since the sprite refers to it.
            sprite.texture.wrapMode = TextureWrapMode.Clamp;
            return sprite;
        }

        public static Texture2D RenderTextureToTexture2D(RenderTexture rTex)
        {
            RenderTexture previousActive = RenderTexture.active;
            Texture2D tex = new Texture2D(rTex.width, rTex.height);
            // ReadPixels copies from whichever render texture is active, so rTex is made active
            // for the read and the previous one is restored afterwards.
            RenderTexture.active = rTex;
            tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
            // Apply uploads the read pixels so the texture can be drawn.
            tex.Apply();
            RenderTexture.active = previousActive;
            return tex;

        }

        /// <summary>
        /// merges three images together by alpha blending
        /// textures must have same width and height
        /// </summary>
        /// <param name="background">Background</param>
        /// <param name="middle">Middle</param>
        /// <param name="top">Top</param>
        /// <returns>Merged texture</returns>
        public static Texture2D MergeTextures(Texture2D background, Texture2D middle, Texture2D top, bool isTransparent)
        {
            if(background == null)
                throw new System.ArgumentNullException("background");

            if (middle == null)
                throw new System.ArgumentNullException("middle");

            if (top == null)
                throw new System.ArgumentNullException("top");

            int width = background.width;
            int height = background.height;

            // requirements for this method
            // textures must have same width and height
            if (middle.width != width || middle.height != height ||
                                         top.width != width || top.height != height)
            {
                // Checked first because the loop reads all three pixel arrays with the same index.
                throw new System.Exception("Width and Height of all textures must be exactly the same!");
            }

            Color[] backcolors = background.GetPixels();
            Color[] middlecolors = middle.GetPixels();
            Color[] topcolors = top.GetPixels();
            int count = backcolors.Length;
            var newcolors = new Color[count];

            //loop through all the colors in the textures and merge them
            for (int i = 0; i < count; i++)
            {
                Color curcolorback = backcolors[i];
                Color curcolormiddle = middlecolors[i];
                Color curcolortop = topcolors[i];

                //alpha blend the the layers together
                float alpha = curcolormiddle.a;
                float invAlpha = 1.0f - curcolormiddle.a;
                // Standard "over" blend of middle onto background: an opaque red background under
                // a half-transparent blue middle gives outAlpha 0.5 + 0.5 × 1 = 1 and colour (0.5,
                // 0, 0.5).
                float outAlpha = alpha + invAlpha * curcolorback.a;
                // When both layers are fully transparent, outAlpha is 0, and transparent black is
                // used instead of dividing by zero.
                Color finalColor = outAlpha > 0f ? (curcolormiddle * alpha + curcolorback * curcolorback.a * invAlpha) / outAlpha : new Color(0, 0, 0, 0);
                finalColor.a = outAlpha;

                // The top layer is blended over the intermediate result in the same way.
                alpha = curcolortop.a;
                invAlpha = 1.0f - curcolortop.a;
                outAlpha = alpha + invAlpha * finalColor.a;
                finalColor = outAlpha > 0f ? (curcolortop * alpha + finalColor * finalColor.a * invAlpha) / outAlpha : new Color(0, 0, 0, 0);
                finalColor.a = outAlpha;

                newcolors[i] = finalColor;
            }

            // RGB24 has no alpha channel, so the computed alpha is dropped unless isTransparent is
            // set.
            TextureFormat format = isTransparent ? TextureFormat.ARGB32 : TextureFormat.RGB24;

            var final = new Texture2D(width, height, format, false);
            final.SetPixels(newcolors);
            final.Apply();
            return final;
        }

        public static void RescaleTexture(Texture2D tex, int width, int height, FilterMode mode)
        {
            var rect = new Rect(0, 0, width, height);
            GpuScale(tex, width, height, mode);

            // Update new texture
            tex.Resize(width, height);
            // Copies from the render target that GpuScale drew into, after the resize; the true
            // argument recalculates mipmaps.
            tex.ReadPixels(rect, 0, 0, true);
            tex.Apply(true);
        }

        // Performs GPU-based scaling of a texture.
        // Much faster than CPU-based (at least for large textures).
        // May produce better results than CPU, depending on the filter mode.
        private static void GpuScale(Texture2D src, int width, int height, FilterMode fmode)
        {

            src.filterMode = fmode;
            src.Apply(true);

            // Reade texture into a temporary render-texture
            RenderTexture rt = RenderTexture.GetTemporary(width, height, 32);
            Graphics.SetRenderTarget(rt);
            // Maps the unit square onto the whole target with y flipped, so the 0-to-1 rectangle
            // below covers every pixel.
            GL.LoadPixelMatrix(0, 1, 1, 0);
            // Clears to transparent black so old contents do not show through transparent source
            // pixels.
            GL.Clear(true, true, new Color(0, 0, 0, 0));
            Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
            RenderTexture.ReleaseTemporary(rt);

        }
    }
}
