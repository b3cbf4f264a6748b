// Stand-in helper for DOTween's value plugins: unclamped interpolation (eases such as OutBack overshoot).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Unclamped interpolation of the tweened value types.</summary>
    internal static class Interpolate
    {
        internal static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Vec2(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Float(a.x, b.x, t), Float(a.y, b.y, t));
        }

        internal static Vector3 Vec3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Float(a.x, b.x, t), Float(a.y, b.y, t), Float(a.z, b.z, t));
        }
    }
}
