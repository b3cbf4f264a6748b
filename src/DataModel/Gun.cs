/*
 * Serializable weapon data: two angles limited to 0–0.5 in the Inspector, a distance, a reload
 * value and a bullet count. Copy returns a shallow clone.
 */
using UnityEngine;

namespace Assets._Scripts.DataModel
{
    [System.Serializable]
    class Gun : Element
    {
        /// <summary>
        /// Range only limits the Inspector slider; values set from code through BottomAngle or
        /// UperAngle are not clamped.
        /// </summary>
        [Range(0, 0.5f)]public float bottomAngle;
        public float BottomAngle { get => bottomAngle; set => bottomAngle = value; }
        [Range(0, 0.5f)]public float uperAngle;
        public float UperAngle { get => uperAngle; set => uperAngle = value; }
        public float distance;
        public float Distance { get => distance; set => distance = value; }
        public float reload;
        public float Reload { get => reload; set => reload = value; }
        public int bulletCount;

        public int BulletCount { get => bulletCount; set => bulletCount = value; }

        public override Element Copy() => MemberwiseClone() as Gun;
    }
}
