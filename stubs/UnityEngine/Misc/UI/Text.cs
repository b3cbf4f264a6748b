// Stand-in for UnityEngine.UI.Text (engine stand-in): a UI label's string.
namespace UnityEngine.UI
{
    /// <summary>Shows a string.</summary>
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
