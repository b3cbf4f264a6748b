// Stand-in for UnityEngine.Collider2D and BoxCollider2D (engine stand-in): axis-aligned boxes for contacts and queries.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A 2-D collider. Every collider is an axis-aligned box: the transform's position plus the
    /// offset, sized by the collider's size times the lossy scale; rotation is ignored.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public bool isTrigger { get; set; }

        /// <summary>Size before scaling; a plain Collider2D is a unit box.</summary>
        internal virtual Vector2 LocalSize
        {
            get { return new Vector2(1f, 1f); }
        }

        public Bounds bounds
        {
            get
            {
                Physics2DWorld.Box box = Box();
                return new Bounds(
                    new Vector3((box.minX + box.maxX) * 0.5f, (box.minY + box.maxY) * 0.5f, transform.position.z),
                    new Vector3(box.maxX - box.minX, box.maxY - box.minY, 0f));
            }
        }

        /// <summary>The nearest Rigidbody2D on this object or a parent, or null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>True when this collider touches (within a small skin) an enabled collider on one of the layers.</summary>
        public bool IsTouchingLayers(int layerMask = -1)
        {
            if (!Physics2DWorld.Participates(this))
            {
                return false;
            }
            Physics2DWorld.Box mine = Box().Grow(Physics2DWorld.Skin);
            Rigidbody2D myRoot = Physics2DWorld.Root(attachedRigidbody);
            foreach (Collider2D other in Object.FindObjectsOfType<Collider2D>())
            {
                if (other == this || (layerMask & (1 << other.gameObject.layer)) == 0 || !Physics2DWorld.Participates(other))
                {
                    continue;
                }
                if (myRoot != null && Physics2DWorld.Root(other.attachedRigidbody) == myRoot)
                {
                    continue;
                }
                if (mine.Overlaps(other.Box()))
                {
                    return true;
                }
            }
            return false;
        }

        internal Physics2DWorld.Box Box()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 position = transform.position;
            Vector2 size = LocalSize;
            float cx = position.x + offset.x * scale.x;
            float cy = position.y + offset.y * scale.y;
            float hx = MathF.Abs(size.x * scale.x) * 0.5f;
            float hy = MathF.Abs(size.y * scale.y) * 0.5f;
            return new Physics2DWorld.Box(cx - hx, cy - hy, cx + hx, cy + hy);
        }
    }

    /// <summary>A box collider of the given size (default 1x1).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Vector2 LocalSize
        {
            get { return size; }
        }
    }
}
