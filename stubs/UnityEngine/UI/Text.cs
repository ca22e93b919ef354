// Stand-in for UnityEngine.UI.Text (engine not rebuilt): a UI label's string.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>Null is stored as an empty string, as the engine does.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        internal override string ScreenText
        {
            get { return m_Text.Replace("\n", "\\n"); }
        }
    }
}
