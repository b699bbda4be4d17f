// Stand-in for UnityEngine.Events.UnityEvent / UnityEvent<T0> and UnityAction (Unity engine):
// runtime listeners, and the calls the scene wires (persistent calls: a method by name on the target object's
// components, with the event's argument or a fixed one).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        // A fixed argument; empty (the serializer never leaves a string null) passes the event's own.
        public string argument;

        internal void Invoke(object dynamicArgument)
        {
            if (target == null) return;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object arg = !string.IsNullOrEmpty(argument) && ps.Length == 1 ? Convert.ChangeType(argument, ps[0].ParameterType) : dynamicArgument;
                m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                return;
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction>();
            }
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall c in calls.ToArray()) c.Invoke(null);
            if (listeners == null)
            {
                return;
            }
            // A copy, so a listener may add or remove listeners while it runs.
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    // Abstract in Unity; concrete here so a serialized UnityEvent<int> field can be filled.
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> listeners;
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddListener(UnityAction<T0> call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction<T0>>();
            }
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (PersistentCall c in calls.ToArray()) c.Invoke(arg0);
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
