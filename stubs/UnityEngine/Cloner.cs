// Stand-in for UnityEngine.Object.Instantiate's copying (no Unity type of this name): a deep copy of a GameObject tree,
// its components and their serialized values, with references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Keep = new object();
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent, bool place) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)(Object)original).gameObject;
            if (source == null) return (T)original.ShallowCopy();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> originals = new List<Component>();
            GameObject copy = CopyTree(source, map, originals);
            copy.name = source.name + "(Clone)";
            foreach (Component c in originals) CopyFields(c, (Component)map[c], map);

            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
                copy.sceneData = parent.owner.sceneData;
            }
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            if (copy.activeInHierarchy) Engine.ActivityChanged(copy, true);
            return (T)map[original];
        }

        // New objects and components, no messages yet.
        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<Component> originals)
        {
            GameObject copy = new GameObject(source.name);
            copy.selfActive = source.selfActive;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.placeholder = source.placeholder;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            Transform st = source.transform;
            Transform ct = copy.transform;
            ct.CopyPlacementFrom(st);
            ((RectTransform)ct).CopyRectFrom((RectTransform)st);
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c.destroyed || c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                if (cc is MonoBehaviour) Engine.RegisterBehaviour((MonoBehaviour)cc);
                map[c] = cc;
                originals.Add(c);
            }
            foreach (Transform child in st.children)
            {
                if (child.destroyed) continue;
                GameObject childCopy = CopyTree(child.owner, map, originals);
                childCopy.transform.parentTransform = ct;
                ct.children.Add(childCopy.transform);
            }
            return copy;
        }

        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    // Types from this assembly copy every field, private ones too, so built-in
                    // component state carries over; script types copy only public or
                    // [SerializeField] fields, as Unity does.
                    if (!serialized && !standIn) continue;
                    object value = CopyValue(f.GetValue(from), map, !standIn, 0);
                    if (value != Keep) f.SetValue(to, value);
                }
            }
        }

        // strict: as the engine serializes (values it cannot serialize keep the new object's own).
        private static object CopyValue(object v, Dictionary<Object, Object> map, bool strict, int depth)
        {
            // A null reference stays null here, also in a field of a [Serializable] class type,
            // where Unity's serializer gives the copy a new default instance because it does not
            // keep null for such classes.
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
            if (v is Events.UnityEvent) return ((Events.UnityEvent)v).CopyWired(map);
            if (depth > 10) return strict ? Keep : v;
            Array array = v as Array;
            if (array != null && array.Rank == 1)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e = CopyValue(array.GetValue(i), map, strict, depth + 1);
                    result.SetValue(e == Keep ? array.GetValue(i) : e, i);
                }
                return result;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, strict, depth + 1);
                    list.Add(e == Keep ? item : e);
                }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(Fields))
                    {
                        if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (strict && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        object e = CopyValue(f.GetValue(v), map, strict, depth + 1);
                        if (e != Keep) f.SetValue(copy, e);
                    }
                }
                return copy;
            }
            return strict ? Keep : v;
        }
    }
}
