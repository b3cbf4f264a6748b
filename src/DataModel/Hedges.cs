/*
 * Defines obstacle data with a destroy mode, a score and a deceleration force limited to 0–1 in
 * the Inspector. It also defines HedgesStat, a serializable record that places one Hedges instance
 * with position, scale, rotation, size, bounds and a block id.
 */
using UnityEngine;


namespace Assets._Scripts.DataModel
{
    [System.Serializable]
    public class Hedges : Element
    {
        public DestroyMode destroyMode;
        public int score;
        [Range(0,1)]public float decelerationForce;
        public DestroyMode DestroyMode { get => destroyMode; set => destroyMode = value; }
        public int Score { get => score; set => score = value; }
        public float DecelerationForce { get => decelerationForce; set => decelerationForce = value; }
        public override Element Copy() => MemberwiseClone() as Hedges;
    }

    [System.Serializable]
    public class HedgesStat
    {
        public Hedges Hedges;
        public Vector2 Position;
        public Vector2 Scale;
        public Vector3 Rotation;
        public Vector2 Size;
        /// <summary>
        /// Starts at -1, which is outside the valid array index range, unless serialized data or
        /// code sets it.
        /// </summary>
        public int BlockId = -1;
        public Bounds Bounds;
    }
}
