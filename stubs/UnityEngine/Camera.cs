// Stand-in for UnityEngine.Camera and SpriteRenderer: nothing is drawn. Camera.main is the first
// active camera tagged MainCamera.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
