// Stand-in for UnityEngine.Object, Component and Behaviour: names, destruction (null once destroyed), Instantiate as a deep copy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.owner, null)) return c.owner.name;
                return objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.owner, null)) { c.owner.name = value; return; }
                objectName = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation, parent, true);
        }

        // Keeps the original's placement, no parent.
        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, Vector3.zero, Quaternion.identity, null, false);
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return ReferenceEquals(owner, null) ? null : owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        // On this object or the nearest ancestor that has one.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                // Every ancestor is searched, active or not, whereas Unity's GetComponentInParent
                // without includeInactive skips components on inactive objects.
                T found = t.owner.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this, value);
            }
        }

        internal bool IsActiveAndEnabled { get { return isEnabled && !destroyed && !ReferenceEquals(owner, null) && owner.activeInHierarchy; } }

        // For the copier: the flag without messages.
        internal void SetEnabledSilently(bool value) { isEnabled = value; }
    }
}
