// Stand-in for UnityEngine Camera (orthographic, unrotated) and Canvas, not the real engine.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 6.4f;

        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        /// <summary>
        /// Orthographic and unrotated whatever the camera's settings, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float k = PixelsPerUnit;
            return new Vector3((position.x - cam.x) * k + Screen.width / 2f, (position.y - cam.y) * k + Screen.height / 2f, position.z);
        }
    }

    public class Canvas : Behaviour { }
}
