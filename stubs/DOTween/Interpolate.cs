// Stand-in helper for DOTween's value plugins: unclamped interpolation (eases such as OutBack overshoot).
using System;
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

        /// <summary>Rounds to the nearest whole number, halves to even, as Unity's Mathf.Round.</summary>
        static float Round(float value)
        {
            return (float)Math.Round(value);
        }

        /// <summary>The signed shortest difference from angle a to angle b, in (-180, 180].</summary>
        internal static float DeltaAngle(float a, float b)
        {
            var d = (b - a) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d <= -180f)
            {
                d += 360f;
            }
            return d;
        }

        internal static float Snap(float value, bool snapping)
        {
            return snapping ? Round(value) : value;
        }

        internal static Vector2 Snap(Vector2 value, bool snapping)
        {
            return snapping ? new Vector2(Round(value.x), Round(value.y)) : value;
        }

        internal static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Round(value.x), Round(value.y), Round(value.z)) : value;
        }
    }
}
