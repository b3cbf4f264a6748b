// Stand-in for UnityEngine.Rect (engine stand-in): a 2-D rectangle given by position and size.
using System;

namespace UnityEngine
{
    /// <summary>A rectangle with its minimum corner at (x, y).</summary>
    [Serializable]
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }

        public float y { get; set; }

        public float width { get; set; }

        public float height { get; set; }

        public float yMax { get { return y + height; } }
    }
}
