// Stand-in for UnityEngine.Events (Unity UI events): listener lists that call their listeners when invoked.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract void ClearListeners();

        public void RemoveAllListeners()
        {
            ClearListeners();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        internal override void ClearListeners()
        {
            _listeners.Clear();
        }

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        /// <summary>
        /// For Instantiate: a listener that is a named method of an object inside the copied tree (as a scene or
        /// prefab wires it) calls that object's copy; other listeners (lambdas, outside objects) are not copied.
        /// </summary>
        internal UnityEvent CopyWired(IDictionary<Object, Object> copies)
        {
            UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType(), true);
            foreach (UnityAction call in _listeners)
            {
                Object target = call.Target as Object, copied;
                if (!call.Method.IsDefined(typeof(CompilerGeneratedAttribute)) && !ReferenceEquals(target, null) && copies.TryGetValue(target, out copied))
                {
                    copy._listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), copied, call.Method));
                }
            }
            return copy;
        }

        public void Invoke()
        {
            // A copy, so listeners added or removed while invoking take effect next time.
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        internal override void ClearListeners()
        {
            _listeners.Clear();
        }

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
