// Stand-in for UnityEngine.Sprite (engine stand-in): a named image asset with a size and no pixels.
namespace UnityEngine
{
    /// <summary>A placeholder image: a name and a pixel rectangle.</summary>
    public sealed class Sprite : Object
    {
        public Sprite()
        {
            rect = new Rect(0f, 0f, 100f, 100f);
        }

        public Sprite(string name)
            : this()
        {
            this.name = name;
        }

        /// <summary>The sprite's area in its texture, in pixels.</summary>
        public Rect rect { get; set; }
    }
}
