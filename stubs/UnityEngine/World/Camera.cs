// Stand-in for Unity's UnityEngine.Camera: a plain perspective camera over a 1080 x 1920
// portrait screen, placed by its transform; Camera.main is the active camera tagged MainCamera.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>Screen width in pixels.</summary>
        internal const float ScreenWidth = 1080f;
        /// <summary>Screen height in pixels.</summary>
        internal const float ScreenHeight = 1920f;
        /// <summary>Distance of the near clipping plane.</summary>
        private const float NearClipPlane = 0.3f;
        /// <summary>Tangent of half the vertical field of view (60 degrees).</summary>
        private static readonly float tanHalfFov = (float)Math.Tan(30f * Mathf.Deg2Rad);

        /// <summary>
        /// The first enabled camera on an active object tagged MainCamera, or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in EngineHost.FindAll<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Screen pixel position of a world point; z is its depth in front of the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx = p.x / (p.z * tanHalfFov * ScreenWidth / ScreenHeight);
            float ny = p.y / (p.z * tanHalfFov);
            return new Vector3((nx + 1f) * 0.5f * ScreenWidth, (ny + 1f) * 0.5f * ScreenHeight, p.z);
        }

        /// <summary>
        /// The ray from the near plane through a screen pixel position.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / ScreenWidth * 2f - 1f;
            float ny = pos.y / ScreenHeight * 2f - 1f;
            Vector3 local = new Vector3(nx * tanHalfFov * ScreenWidth / ScreenHeight, ny * tanHalfFov, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * NearClipPlane, direction);
        }
    }
}
