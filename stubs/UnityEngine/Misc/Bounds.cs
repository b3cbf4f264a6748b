// Stand-in for UnityEngine.Bounds (engine stand-in): an axis-aligned box, serialized as Unity does (m_Center, m_Extent).
using System;

namespace UnityEngine
{
    /// <summary>An axis-aligned box given by its centre and half-size.</summary>
    [Serializable]
    public struct Bounds
    {
        [SerializeField]
        private Vector3 m_Center;

        [SerializeField]
        private Vector3 m_Extent;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extent = size * 0.5f;
        }

        public Vector3 size { get { return m_Extent * 2f; } }

        public Vector3 extents { get { return m_Extent; } }

        public Vector3 min { get { return m_Center - m_Extent; } }

        public Vector3 max { get { return m_Center + m_Extent; } }
    }
}
