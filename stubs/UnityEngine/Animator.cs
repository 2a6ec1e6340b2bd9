// Stand-in for UnityEngine.Animator. SetTrigger or Play starts the state of that name; when a
// state has animation events (the prefab's "events": {"state": ["message", ...]}), they are sent to
// the object's scripts, in order, once the clip's nominal length has passed in scaled time; a
// message "name:3" carries the int 3, as an event's parameter.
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
                foreach (var m in messages)
                {
                    var parts = m.Split(':');
                    if (parts.Length == 1) Engine.SendMessage(gameObject, m);
                    else Engine.SendMessage(gameObject, parts[0], int.Parse(parts[1]));
                }
        }
    }
}
