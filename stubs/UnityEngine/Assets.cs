// Stand-in for Unity's assets and Resources. Art and sound are blank placeholders named after
// their path; prefabs are read from Resources/<path>.json next to the program (see StandIn.Prefabs).
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            {
                var prefab = Prefabs.Load(path);
                return prefab == null ? null : typeof(T) == typeof(GameObject) ? (T)(Object)prefab : prefab.GetComponent<T>();
            }
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
