// Stand-in for UnityEngine.GameObject: holds components and activity, finds objects by name, delivers SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal SceneData sceneData;
        internal bool keepOnReset;
        // A blank placeholder stands for a scene object nobody described: asked for an engine or plug-in
        // component it lacks, it carries a blank one, as the real object would.
        internal bool placeholder;
        // Made for an empty field (often a prefab), not copied from one: never the live object a command means.
        internal bool blank;
        private readonly RectTransform rect;
        private string tagName = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            rect = new RectTransform();
            rect.owner = this;
            components.Add(rect);
            sceneData = Engine.SceneForNewObjects();
            Engine.Register(this);
        }

        public Transform transform { get { return rect; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = rect; t != null; t = t.parentTransform)
                {
                    if (!t.owner.selfActive) return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is taken as a tag here and null becomes Untagged, whereas Unity throws
            // when the tag is not defined in the project's tag list.
            set { tagName = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored as the layer here, whereas Unity rejects values outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }

        public Scene scene
        {
            get
            {
                Transform t = rect;
                while (t.parentTransform != null) t = t.parentTransform;
                return new Scene(t.owner.sceneData);
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.ActivityChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, 0); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T) return (T)(object)c;
            }
            if (placeholder && !destroyed && typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T).Assembly == typeof(GameObject).Assembly)
            {
                Type concrete = SerializedFields.Concrete(typeof(T));
                if (concrete != null) return (T)(object)AddComponent(concrete);
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(rect, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            GameObject go = t.owner;
            if (go.destroyed) return;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T) found.Add((T)(object)c);
            }
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }

        // Among active objects, as the engine does.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                // The name is matched whole here, so a path such as Parent/Child finds nothing,
                // while Unity's Find reads slashes as a path down the hierarchy.
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        // Calls the method of that name on every component of this object that has one.
        public void SendMessage(string methodName, object value)
        {
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? null : value.GetType());
                if (m == null) continue;
                any = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                Engine.Invoke(c, m, args);
            }
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
