// Stand-in for UnityEngine.Camera: keeps the settings the code sets and reads; nothing is rendered. Screen and
// world coordinates are the same (a screen point is the world point), so the conversions keep the point as it is.
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main =>
            Engine.LiveObjects().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool allowMSAA { get; set; } = true;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }
}
