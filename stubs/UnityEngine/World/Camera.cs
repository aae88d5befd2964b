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
        private const float ScreenWidth = 1080f;
        private const float ScreenHeight = 1920f;

        /// <summary>
        /// Vertical field of view in degrees.
        /// </summary>
        public float fieldOfView = 60f;

        /// <summary>
        /// Distance of the near clipping plane.
        /// </summary>
        public float nearClipPlane = 0.3f;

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
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = p.x / (p.z * tan * ScreenWidth / ScreenHeight);
            float ny = p.y / (p.z * tan);
            return new Vector3((nx + 1f) * 0.5f * ScreenWidth, (ny + 1f) * 0.5f * ScreenHeight, p.z);
        }

        /// <summary>
        /// The ray from the near plane through a screen pixel position.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = pos.x / ScreenWidth * 2f - 1f;
            float ny = pos.y / ScreenHeight * 2f - 1f;
            Vector3 local = new Vector3(nx * tan * ScreenWidth / ScreenHeight, ny * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }
}
