// Stand-in for UnityEngine.Gizmos (engine not rebuilt): editor drawing is never shown at run time, so the Draw calls
// draw nothing; the colour and matrix set are kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color _color = Color.white;
        private static Matrix4x4 _matrix = Identity();

        public static Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return _matrix; }
            set { _matrix = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        internal static void ResetState()
        {
            _color = Color.white;
            _matrix = Identity();
        }

        private static Matrix4x4 Identity()
        {
            return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
        }
    }
}
