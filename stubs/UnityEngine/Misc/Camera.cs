// Stand-in for UnityEngine.Camera (engine stand-in): a perspective camera's settings and its screen-to-world maths.
namespace UnityEngine
{
    /// <summary>
    /// A perspective camera placed by its transform. Nothing is drawn: Render() does nothing.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; } = 60f;

        /// <summary>Width divided by height.</summary>
        public float aspect { get; } = 16f / 9f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera in the scene whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
        }

        /// <summary>The ray from the camera through a screen pixel (origin bottom-left, size from Screen).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = pos.x / Screen.width * 2f - 1f;
            float ny = pos.y / Screen.height * 2f - 1f;
            var local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>
        /// The point where the ray through the screen pixel meets the world plane z = 0 (the
        /// game's 2-D plane). The camera's position when the ray runs parallel to that plane.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Ray ray = ScreenPointToRay(position);
            if (Mathf.Abs(ray.direction.z) < 1e-6f)
            {
                return ray.origin;
            }
            return ray.GetPoint(-ray.origin.z / ray.direction.z);
        }
    }
}
