using UnityEngine;

namespace Ferr
{
    /// <summary>
    /// Specifies an object capable of letting an object be blend painted.
    /// </summary>
    public interface IBlendPaintable
    {
        bool OverridePainting { get; }

        void OnPaint(Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor);
        bool OnSetPaintObject();
        /// <summary>
        /// No arguments here, so stroke state between calls lives in the implementer.
        /// </summary>
        void OnBeginPaint();
        void OnEndPaint();
    }
}
