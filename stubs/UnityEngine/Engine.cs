// Stand-in for the engine's core (no Unity type of this name): the object registry, message delivery by reflection, activation, destruction and the frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();
        private const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void RegisterBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static GameObject[] LiveObjects()
        {
            objects.RemoveAll(o => o.destroyed);
            return objects.ToArray();
        }

        internal static MonoBehaviour[] LiveBehaviours()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToArray();
        }

        // Everything goes, without messages: the old world's scripts do not run again.
        internal static void Clear()
        {
            // Unity sends OnDisable and OnDestroy to scripts when their scene unloads; none are
            // sent here.
            foreach (GameObject go in objects)
            {
                if (go.keepOnReset) continue;
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            destroyQueue.Clear();
            Coroutines.Clear();
            Invokes.Clear();
        }

        internal static SceneData SceneForNewObjects() { return SceneRegistry.SceneForNewObjects(); }

        // ---- messages ----

        // The most derived instance method of that name, any visibility, with no parameters, or one parameter
        // that takes argType (argType null: no parameters, or one parameter given null).
        internal static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            (Type, string, Type) key = (type, name, argType);
            MethodInfo found;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out found)) return found;
            }
            MethodInfo oneArg = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(InstanceAll))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found == null) found = m;
                    if (ps.Length == 1 && oneArg == null && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) oneArg = m;
                }
                if (found != null || oneArg != null) break;
            }
            if (argType != null && oneArg != null) found = oneArg;
            if (found == null) found = oneArg;
            lock (methodCache) methodCache[key] = found;
            return found;
        }

        internal static void Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        // A parameterless message (Awake, Start, Update, ...) if the script declares it.
        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, null);
            // The method's return value is dropped, so an IEnumerator Start never runs its body
            // here, while Unity runs such a Start as a coroutine.
            if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
        }

        internal static void SendWithArg(Component c, string message, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), message, arg.GetType());
            if (m == null) return;
            Invoke(c, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
        }

        // ---- components and activity ----

        internal static Component AddComponent(GameObject go, Type type, int depth)
        {
            if (go.destroyed) throw new InvalidOperationException("The object " + go.name + " has been destroyed.");
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent asking for invalid type " + type.FullName);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && FirstOf(go, req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(go, req.m_Type0, depth);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            SerializedFields.Fill(c, depth);
            if (mb != null && go.activeInHierarchy && !mb.destroyed)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Send(mb, "OnEnable");
            }
            return c;
        }

        private static Component FirstOf(GameObject go, Type type)
        {
            foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // The object's hierarchy activity changed: Awake/OnEnable on the way in, OnDisable (and coroutines stop) on the way out.
        internal static void ActivityChanged(GameObject go, bool nowActive, bool destroying = false)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (nowActive)
                {
                    if (!go.activeInHierarchy) return;
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Send(mb, "Awake");
                    }
                    if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Send(mb, "OnEnable");
                }
                else
                {
                    if (mb.enabled && mb.awoken) Send(mb, "OnDisable");
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.destroyed || !child.owner.selfActive) continue;
                if (!destroying && nowActive != go.activeInHierarchy) return;
                ActivityChanged(child.owner, nowActive, destroying);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool nowEnabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (ReferenceEquals(mb, null) || mb.destroyed || ReferenceEquals(mb.owner, null) || !mb.owner.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            Send(mb, nowEnabled ? "OnEnable" : "OnDisable");
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyGameObject(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(c, true);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) ActivityChanged(go, false, true);
            MarkDestroyed(go);
            Transform t = go.transform;
            if (t.parentTransform != null) t.parentTransform.children.Remove(t);
        }

        private static void MarkDestroyed(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.owner);
        }

        private static void DestroyComponent(Component c, bool sendDisable)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (sendDisable && mb.awoken && mb.enabled && mb.owner.activeInHierarchy) Send(mb, "OnDisable");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (sendDisable) c.owner.components.Remove(c);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.frames++;
            SceneRegistry.ProcessPending();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.started && mb.IsActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it on a fixed timestep,
            // zero or several times per frame.
            Each("FixedUpdate");
            Each("Update");
            Invokes.Run();
            Coroutines.Run(false);
            StubHost.RaiseFrameTick();
            Each("LateUpdate");
            // Cameras render after LateUpdate: scripts on a camera's object get OnPostRender.
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.IsActiveAndEnabled && mb.gameObject.components.Exists(c => c is Camera && !c.destroyed)) Send(mb, "OnPostRender");
            }
            Coroutines.Run(true);
            // Queued Destroy calls take effect here, after OnPostRender and end-of-frame
            // coroutines; Unity documents them as done after the current Update loop and before
            // rendering.
            ProcessDestroyQueue();
            Time.scaledTime += (double)StubHost.FrameTime * Time.scale;
            Time.unscaledTime += StubHost.FrameTime;
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && mb.IsActiveAndEnabled) Send(mb, message);
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.IsActiveAndEnabled) continue;
                if (arg == null) Send(mb, message);
                else SendWithArg(mb, message, arg);
            }
        }
    }
}
