// Stand-in for UnityEngine.Camera: keeps its values and maps points with a plain perspective projection.
namespace UnityEngine
{
    /// <summary>A perspective camera looking along its transform's forward, over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        float Focal
        {
            get { return (float)(1.0 / System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180.0)); }
        }

        /// <summary>Screen pixels (origin bottom left); z is the distance along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float x = v.x * Focal / (aspect * v.z), y = v.y * Focal / v.z;
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, v.z);
        }

        /// <summary>The world point at screen pixel (x, y) and distance z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float x = position.x / Screen.width * 2f - 1f, y = position.y / Screen.height * 2f - 1f;
            Vector3 v = new Vector3(x * aspect * position.z / Focal, y * position.z / Focal, position.z);
            return transform.position + transform.rotation * v;
        }
    }
}
