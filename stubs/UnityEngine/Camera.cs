// Stand-in for UnityEngine.Camera and SpriteRenderer: nothing is drawn. Camera.main is the first
// active camera tagged MainCamera.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Half the height of the orthographic view, in world units.</summary>
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = orthographicSize, aspect = (float)Screen.width / Screen.height;
            return transform.position + new Vector3((position.x / Screen.width - 0.5f) * 2 * half * aspect, (position.y / Screen.height - 0.5f) * 2 * half, 0);
        }

        public static Camera main => Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
