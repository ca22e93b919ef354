// Stand-in for UnityEngine.Canvas (engine not rebuilt): the root of a UI tree; it holds the scale CanvasScaler sets.
using System.Globalization;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;

        internal override string ScreenText
        {
            get { return "canvas scale " + scaleFactor.ToString("0.##", CultureInfo.InvariantCulture); }
        }
    }
}
