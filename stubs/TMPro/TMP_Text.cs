// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TextMeshPro (library not rebuilt): a label's string and
// font size, on a UI canvas (TextMeshProUGUI) or in the world (TextMeshPro).
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
    public abstract class TMP_Text : UIBehaviour
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        internal override string ScreenText
        {
            get { return m_text == null ? null : m_text.Replace("\n", "\\n"); }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
