// Stand-in for UnityEngine.QualitySettings (engine not rebuilt): the texture mip level limit, kept as a number
// (nothing is drawn).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int textureLimit;

        public static int masterTextureLimit
        {
            get { return textureLimit; }
            set { textureLimit = value; }
        }

        internal static void ResetState()
        {
            textureLimit = 0;
        }
    }
}
