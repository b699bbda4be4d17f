// Stand-in for UnityEngine.Events.UnityEvent / UnityEvent<T0> and UnityAction (Unity engine):
// runtime listeners only; inspector-wired (persistent) calls are not modelled.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction>();
            }
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            if (listeners != null)
            {
                listeners.Remove(call);
            }
        }

        public void RemoveAllListeners()
        {
            listeners?.Clear();
        }

        public void Invoke()
        {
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

        public void AddListener(UnityAction<T0> call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction<T0>>();
            }
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            if (listeners != null)
            {
                listeners.Remove(call);
            }
        }

        public void RemoveAllListeners()
        {
            listeners?.Clear();
        }

        public void Invoke(T0 arg0)
        {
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
