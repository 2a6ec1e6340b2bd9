// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour. The engine loop in StandIn.Engine
// calls Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and OnDestroy on them
// by name, as Unity does, and runs their coroutines.
using System.Collections;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(System.Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Engine-side components (Animator, bodies...) do their work here each frame.</summary>
        internal virtual void Tick(float dt) { }
        internal virtual void Enabled() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.Refresh(go);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        /// <summary>Stops the coroutines started by that method name; the game starts none by name.</summary>
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }
}
