// Stand-in for UnityEngine.Renderer, SpriteRenderer, LineRenderer and TrailRenderer (engine stand-in): what would be
// drawn, as state; nothing is drawn.
namespace UnityEngine
{
    /// <summary>
    /// Something drawn in the world. Its bounds are its transform's position ± size * lossyScale / 2,
    /// with size set by the host (1x1 by default).
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>World-space size at scale 1 (host data, as a sprite's size would be).</summary>
        public Vector2 size { get; set; } = Vector2.one;

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        /// <summary>Whether the camera saw it at the last visibility check (kept by the physics stand-in).</summary>
        internal bool wasVisible;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                var worldSize = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f);
                return new Bounds(transform.position, worldSize);
            }
        }
    }

    /// <summary>Draws a sprite tinted by color.</summary>
    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;

        public Sprite sprite { get; set; }
    }

    /// <summary>Draws a line through its positions.</summary>
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    /// <summary>Draws a trail behind a moving object.</summary>
    public sealed class TrailRenderer : Renderer
    {
    }
}
