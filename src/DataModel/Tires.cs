/*
 * Serializable tire data with a coefficient limited to 0–1 in the Inspector, a damping ratio and a
 * frequency; Copy returns a shallow clone.
 */
namespace Assets._Scripts.DataModel
{
    using UnityEngine;
    using System;

    [Serializable]
    class Tires : Element
    {
        [Range(0, 1)]public float tiresKof;
        public float TiresKof { get => tiresKof; set => tiresKof = value; }
        /// <summary>
        /// These initializers are defaults for new instances; serialized values override them.
        /// </summary>
        public float dampingRatio = 0.7f;
        public float DampingRatio { get => dampingRatio; set => dampingRatio = value; }
        public float frequency = 6;
        public float Frequency { get => frequency; set => frequency = value; }

        public override Element Copy() => MemberwiseClone() as Tires;
    }
}
