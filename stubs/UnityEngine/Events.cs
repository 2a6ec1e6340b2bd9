// Stand-in for UnityEngine.Events: UnityEvent with the listeners wired in the editor (from a
// prefab's handler names) and those added at run time; the wired ones are called first.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Object = UnityEngine.Object;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<(Component target, string method)> persistent = new List<(Component, string)>();

        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var t) ? (Component)t : p.target, p.method)).ToList();
            return copy;
        }

        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in persistent.ToList())
            {
                if (target == null) continue;
                var takesArg = Engine.Method(target.GetType(), method, args.Length) != null;
                Engine.Invoke(target, method, takesArg ? args : new object[0]);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (var c in calls.ToList()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var c in calls.ToList()) c(arg0);
        }
    }
}
