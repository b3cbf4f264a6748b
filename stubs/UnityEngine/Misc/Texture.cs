// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and TextureFormat (engine stand-in): sizes and
// formats only; no pixels are kept, since nothing is drawn.
namespace UnityEngine
{
    /// <summary>Pixel layouts a Texture2D can have.</summary>
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    /// <summary>Base of textures: a size in pixels.</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// <summary>A texture in memory.</summary>
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Copies a rectangle of RenderTexture.active (no pixels in the stand-in).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>Uploads the pixels (nothing to upload in the stand-in).</summary>
        public void Apply()
        {
        }
    }

    /// <summary>A texture a camera renders into.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The render texture that ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }
    }
}
