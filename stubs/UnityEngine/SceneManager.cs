// Stand-in for UnityEngine.SceneManagement. A load takes place at the end of the frame: every object
// not kept by DontDestroyOnLoad is destroyed, the host builds the scene's objects, they wake, and
// sceneLoaded is raised.
using System.Linq;
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
        public GameObject[] GetRootGameObjects() => Engine.Objects().Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }

        internal static void Loaded(string name) => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Reset() { active = default; sceneLoaded = null; }
    }
}
