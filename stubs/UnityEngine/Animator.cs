// Stand-in for UnityEngine.Animator. SetTrigger or Play starts the state of that name; when a
// state has animation events (the prefab's "events": {"state": ["message", ...]}), they are sent to
// the object's scripts, in order, once the clip's nominal length has passed in scaled time.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] internal Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
        [SerializeField] internal float length = 0.5f;
        /// <summary>The state played when the object turns on, as the controller's entry state.</summary>
        [SerializeField] internal string state;
        internal string current;
        float played;
        bool sent;

        public void SetTrigger(string name) => Play(name);
        public void Play(string stateName)
        {
            current = stateName;
            played = 0;
            sent = false;
        }

        internal override void Enabled()
        {
            if (!string.IsNullOrEmpty(state)) Play(state);
        }

        internal override void Tick(float dt)
        {
            if (current == null || sent) return;
            played += dt;
            if (played < length) return;
            sent = true;
            if (events.TryGetValue(current, out var messages))
                foreach (var m in messages) Engine.SendMessage(gameObject, m);
        }
    }
}
