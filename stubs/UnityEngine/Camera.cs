// Stand-in for UnityEngine.Camera: perspective or orthographic projection between the world and the 480 x 800 screen
// (pixels from the bottom-left corner); the camera looks along its transform's forward (+z).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;         // vertical, degrees
        public bool orthographic;
        public float orthographicSize = 5f;     // half the view's height in world units
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public float depth;

        // The first enabled camera tagged "MainCamera" on a live, active object.
        public static Camera mainCamera
        {
            get
            {
                foreach (Camera camera in Object.LiveComponents<Camera>())
                    if (camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
                return null;
            }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }

        // Half the view's height and width at camera-space depth z.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        Vector3 ToCameraSpace(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromViewport(float vx, float vy, float z)
        {
            float h = HalfHeight(z);
            Vector3 local = new Vector3((vx * 2f - 1f) * h * aspect, (vy * 2f - 1f) * h, z);
            return transform.position + transform.rotation * local;
        }

        // x, y in 0..1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCameraSpace(position);
            float h = HalfHeight(c.z);
            return new Vector3(0.5f + 0.5f * c.x / (h * aspect), 0.5f + 0.5f * c.y / h, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return FromViewport(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = FromViewport(position.x / Screen.width, position.y / Screen.height, nearClipPlane);
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }
}
