// Stand-in for UnityEngine.Camera (engine not rebuilt): the projection between the screen (Screen.width × Screen.height
// pixels, origin bottom left) and the world, for a camera at its transform looking along its forward axis.
// Orthographic by default (the game is 2D): the screen shows a world rectangle orthographicSize high on each side of the
// camera's position and orthographicSize × aspect wide. Nothing is rendered.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const string MainCameraTag = "MainCamera";
        private const float NearClipPlane = 0.3f;
        private const float FieldOfView = 60f;

        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag(MainCameraTag))
                        return camera;
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>Half the height of the world rectangle shown, in world units.</summary>
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return (float)ScreenWidth / ScreenHeight; }
        }

        /// <summary>The world point under screen pixel (x, y), <c>z</c> world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeightAt(position.z);
            float u = position.x / ScreenWidth * 2f - 1f;
            float v = position.y / ScreenHeight * 2f - 1f;
            var t = transform;
            return t.position + t.right * (u * halfHeight * aspect) + t.up * (v * halfHeight) + t.forward * position.z;
        }

        /// <summary>The screen pixel showing a world point; <c>z</c> is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform;
            var offset = position - t.position;
            float depth = Vector3.Dot(offset, t.forward);
            float halfHeight = HalfHeightAt(depth);
            if (halfHeight == 0f)
                return new Vector3(ScreenWidth * 0.5f, ScreenHeight * 0.5f, depth);
            float u = Vector3.Dot(offset, t.right) / (halfHeight * aspect);
            float v = Vector3.Dot(offset, t.up) / halfHeight;
            return new Vector3((u + 1f) * 0.5f * ScreenWidth, (v + 1f) * 0.5f * ScreenHeight, depth);
        }

        /// <summary>The ray from the near plane through screen pixel (x, y), into the world.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClipPlane));
            var direction = m_Orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        // Half the height of the world area seen at a depth in front of the camera.
        private float HalfHeightAt(float depth)
        {
            if (m_Orthographic)
                return m_OrthographicSize;
            return depth * (float)Math.Tan(FieldOfView * 0.5f * Math.PI / 180.0);
        }

        private static int ScreenWidth
        {
            get { return Math.Max(1, Screen.width); }
        }

        private static int ScreenHeight
        {
            get { return Math.Max(1, Screen.height); }
        }

        internal override string ScreenText
        {
            get { return "camera size=" + ScreenFormat.Number(m_OrthographicSize) + (m_Orthographic ? "" : " perspective"); }
        }
    }
}
