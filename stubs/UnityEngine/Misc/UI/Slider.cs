// Stand-in for UnityEngine.UI.Slider (engine stand-in): a value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    /// <summary>A bar whose value is clamped to minValue..maxValue (0..1).</summary>
    public class Slider : MonoBehaviour
    {
        private float m_Value;

        public float minValue { get; } = 0f;

        public float maxValue { get; } = 1f;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
