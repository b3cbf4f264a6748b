// Stand-in for UnityEngine.Ray (engine stand-in): an origin and a unit direction.
namespace UnityEngine
{
    /// <summary>A half-line from origin along a normalized direction.</summary>
    public struct Ray
    {
        private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get { return m_Direction; } }

        public Vector3 GetPoint(float distance)
        {
            return origin + m_Direction * distance;
        }
    }
}
