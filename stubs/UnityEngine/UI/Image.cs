// Stand-in for UnityEngine.UI.Image (engine not rebuilt): the sprite a UI element shows and how much of it is filled.
using System.Globalization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : UIBehaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Share of the image shown, kept between 0 and 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        internal override string ScreenText
        {
            get
            {
                string text = "image: " + (m_Sprite != null ? m_Sprite.name : "none");
                if (m_FillAmount < 1f)
                    text += " fill " + m_FillAmount.ToString("0.##", CultureInfo.InvariantCulture);
                return text;
            }
        }
    }
}
