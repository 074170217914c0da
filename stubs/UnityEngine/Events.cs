// Stand-in for UnityEngine.Events: events whose listeners are added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity's events, these hold run-time listeners only, with no persistent listeners and
    /// no RemoveListener.
    /// </summary>
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<Action> _listeners = new List<Action>();
        public void AddListener(Action p_listener) => _listeners.Add(p_listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public void Invoke() { foreach (Action l_listener in _listeners.ToArray()) l_listener(); }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();
        public void AddListener(Action<T> p_listener) => _listeners.Add(p_listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public void Invoke(T p_value) { foreach (Action<T> l_listener in _listeners.ToArray()) l_listener(p_value); }
    }
}
