// Stand-in for UnityEngine.UI.Graphic and UnityEngine.UI.MaskableGraphic (engine stand-in): a UI element's colour
// and hit-test flag; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>Base of every UI graphic.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        /// <summary>Tint, white by default.</summary>
        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>Whether clicks can hit this graphic.</summary>
        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The graphic's transform (a RectTransform on UI objects).</summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    /// <summary>A graphic that a mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
    }
}
