// Stand-in for UnityEngine.Physics, Collider, BoxCollider and RaycastHit (engine stand-in): 3-D raycasts against boxes.
using System;

namespace UnityEngine
{
    /// <summary>A 3-D collider: an axis-aligned box around the transform's position.</summary>
    public class Collider : Component
    {
        /// <summary>Size before scaling; a plain Collider is a unit cube.</summary>
        internal virtual Vector3 LocalSize
        {
            get { return Vector3.one; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = LocalSize;
                return new Bounds(transform.position,
                    new Vector3(MathF.Abs(size.x * scale.x), MathF.Abs(size.y * scale.y), MathF.Abs(size.z * scale.z)));
            }
        }
    }

    /// <summary>A box collider of the given size (default 1x1x1).</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalSize
        {
            get { return size; }
        }
    }

    /// <summary>The result of a 3-D raycast.</summary>
    public struct RaycastHit
    {
        internal RaycastHit(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
    }

    /// <summary>3-D queries against the active colliders' boxes.</summary>
    public class Physics
    {
        /// <summary>The nearest collider the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Bounds b = collider.bounds;
                Vector3 min = b.min;
                Vector3 max = b.max;
                float near = 0f;
                float far = maxDistance;
                if (!Physics2DWorld.Slab(o.x, d.x, min.x, max.x, ref near, ref far)
                    || !Physics2DWorld.Slab(o.y, d.y, min.y, max.y, ref near, ref far)
                    || !Physics2DWorld.Slab(o.z, d.z, min.z, max.z, ref near, ref far))
                {
                    continue;
                }
                if (near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit(collider);
                }
            }
            return hitInfo.collider != null;
        }
    }
}
