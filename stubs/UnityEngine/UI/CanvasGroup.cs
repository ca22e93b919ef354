// Stand-in for UnityEngine.CanvasGroup (engine not rebuilt): the opacity of a UI subtree.
using System.Globalization;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        /// <summary>Opacity, kept between 0 and 1.</summary>
        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        internal override string ScreenText
        {
            get { return m_Alpha < 1f ? "alpha " + m_Alpha.ToString("0.##", CultureInfo.InvariantCulture) : null; }
        }
    }
}
