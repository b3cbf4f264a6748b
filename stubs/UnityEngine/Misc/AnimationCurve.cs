// Stand-in for UnityEngine.Keyframe and UnityEngine.AnimationCurve (engine stand-in): a curve of keys evaluated linearly.
using System;

namespace UnityEngine
{
    /// <summary>One key of an AnimationCurve.</summary>
    [Serializable]
    public struct Keyframe
    {
        [SerializeField]
        private float m_Time;

        [SerializeField]
        private float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time { get { return m_Time; } }

        public float value { get { return m_Value; } }
    }

    /// <summary>
    /// A curve through its keys. Between keys it is interpolated linearly (the stand-in has no
    /// tangents); before the first and after the last key it holds the end value.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Curve;

        public AnimationCurve()
            : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>A copy of the keys, sorted by time.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
        }

        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            for (int i = 1; i < m_Curve.Length; i++)
            {
                Keyframe a = m_Curve[i - 1], b = m_Curve[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
                }
            }
            return m_Curve[m_Curve.Length - 1].value;
        }
    }
}
