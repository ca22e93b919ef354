// Helper of the rendering stand-ins (engine not rebuilt): short, culture-independent number text for the screen dump.
using System.Globalization;

namespace UnityEngine
{
    internal static class ScreenFormat
    {
        public static string Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        public static string Point(Vector3 p)
        {
            return "(" + Number(p.x) + ", " + Number(p.y) + ")";
        }

        public static string AssetName(Object asset)
        {
            if (!asset)
                return "none";
            return string.IsNullOrEmpty(asset.name) ? "unnamed" : asset.name;
        }
    }
}
