// Stand-in for UnityEngine.Physics2D and RaycastHit2D (engine stand-in): gravity and queries against collider boxes.
using System;

namespace UnityEngine
{
    /// <summary>The result of a 2-D raycast; false (no collider, distance 0) on a miss.</summary>
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider2D collider { get; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Vector2 point { get; }

        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    /// <summary>
    /// 2-D physics settings and queries. Queries see every enabled collider of a simulated body (or
    /// of no body), triggers included, as axis-aligned boxes.
    /// </summary>
    public class Physics2D
    {
        public static Vector2 gravity { get; } = new Vector2(0f, -9.81f);

        /// <summary>The nearest collider on the mask that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !Physics2DWorld.Participates(collider))
                {
                    continue;
                }
                Physics2DWorld.Box box = collider.Box();
                float t;
                if (box.Raycast(origin, dir, out t) && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D(collider, origin + dir * t, t);
                }
            }
            return best;
        }

        /// <summary>Fills results with colliders overlapping a box rotated by angle degrees; returns the count.</summary>
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results)
        {
            float rad = angle * Physics2DWorld.Deg2Rad;
            var u = new Vector2(MathF.Cos(rad), MathF.Sin(rad));
            var v = new Vector2(-u.y, u.x);
            float hx = size.x * 0.5f;
            float hy = size.y * 0.5f;
            int count = 0;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (count >= results.Length)
                {
                    break;
                }
                if (!Physics2DWorld.Participates(collider))
                {
                    continue;
                }
                if (collider.Box().OverlapsOrientedBox(point, u, v, hx, hy))
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        /// <summary>Fills results with colliders overlapping the circle; returns the count.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (count >= results.Length)
                {
                    break;
                }
                if (!Physics2DWorld.Participates(collider))
                {
                    continue;
                }
                Physics2DWorld.Box box = collider.Box();
                float dx = point.x - Math.Clamp(point.x, box.minX, box.maxX);
                float dy = point.y - Math.Clamp(point.y, box.minY, box.maxY);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    results[count++] = collider;
                }
            }
            return count;
        }
    }
}
