// Stand-in for the Unity player loop (no Unity type of this name): the API the player and the tests drive the engine stand-in with.
using System;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StubHost
    {
        public const float FrameTime = 1f / 60f;

        private static bool quit;

        // Raised each frame after the Update calls, before LateUpdate.
        public static event Action FrameTick;

        // Raised by ResetWorld so stand-ins can clear their static state.
        public static event Action WorldReset;

        public static bool QuitRequested { get { return quit; } }

        internal static bool WasReset { get; private set; }

        // Destroys everything (no messages), time back to 0, timeScale 1, no scenes and no scene roots, then raises WorldReset.
        public static void ResetWorld(string persistentDataPath, string dataPath = null)
        {
            WasReset = true;
            Engine.Clear();
            SceneRegistry.Clear(true);
            Time.scaledTime = 0;
            Time.unscaledTime = 0;
            Time.scale = 1f;
            Time.frames = 0;
            Screen.Reset();
            Input.pressedFrame = -1;
            Application.targetFrameRate = 0;
            Application.persistentPath = persistentDataPath ?? "";
            Application.dataFolder = dataPath == null ? null : Path.GetFullPath(dataPath);
            SerializedFields.Reset();
            quit = false;
            Action reset = WorldReset;
            if (reset != null) reset();
        }

        // When sceneName loads, a root object rootObjectName carrying componentType is created in it.
        public static void SetSceneRoot(string sceneName, string rootObjectName, Type componentType)
        {
            SceneRegistry.SetRoot(sceneName, rootObjectName, componentType);
        }

        // Loads the scene now if it is not loaded, and puts a new root object with those components in it.
        public static GameObject CreateRoot(string sceneName, string objectName, params Type[] components)
        {
            SceneData scene = SceneRegistry.LoadNow(sceneName);
            GameObject go = new GameObject(objectName);
            go.sceneData = scene;
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        // One frame: scene loads, Start, FixedUpdate, Update, Invoke timers, coroutines, FrameTick, LateUpdate,
        // end-of-frame coroutines, the destroy queue; then time advances by FrameTime (scaled for Time.time).
        public static void Step() { Engine.Frame(); }

        // Steps until that much unscaled game time has passed, or Quit.
        public static void RunSeconds(float seconds)
        {
            double end = Time.unscaledTime + seconds - FrameTime / 2;
            while (!quit && Time.unscaledTime < end)
            {
                Step();
                IdleForRequests();
            }
        }

        // Steps until the condition holds (checked before each frame), at most maxSeconds of game time; false on timeout or Quit.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.unscaledTime + maxSeconds;
            while (true)
            {
                if (condition()) return true;
                if (quit || Time.unscaledTime >= end) return false;
                Step();
                IdleForRequests();
            }
        }

        // Real HTTP answers on other threads: give them a moment while any is in flight.
        internal static void IdleForRequests()
        {
            if (WWW.InFlight > 0) Thread.Sleep(1);
        }

        // An active, live component of that type (an enabled one first).
        public static Component FindLive(Type type)
        {
            foreach (Component c in FindAllLive(type)) return c;
            return null;
        }

        // Every active, live component of that type, the enabled ones first (met lazily, so FindLive stops at the
        // first); blanks: also on objects made for empty fields (a scene's buttons as well as prefabs); inactive:
        // also on inactive objects (after the rest).
        public static System.Collections.Generic.IEnumerable<Component> FindAllLive(Type type, bool blanks = false, bool inactive = false)
        {
            var later = new System.Collections.Generic.List<Component>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if ((!go.activeInHierarchy && !inactive) || (go.blank && !blanks)) continue;
                foreach (Component c in go.components)
                {
                    if (c.destroyed || !type.IsInstanceOfType(c)) continue;
                    Behaviour b = c as Behaviour;
                    if (go.activeInHierarchy && (b == null || b.enabled)) yield return c;
                    else later.Add(c);
                }
            }
            foreach (Component c in later) yield return c;
        }

        // The key reads as pressed (Input.GetKeyDown) during the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.pressed = key;
            Input.pressedFrame = Time.frames + 1;
        }

        public static T FindLive<T>() where T : Component { return (T)FindLive(typeof(T)); }

        internal static void RaiseFrameTick()
        {
            Action tick = FrameTick;
            if (tick == null) return;
            foreach (Action a in tick.GetInvocationList())
            {
                try
                {
                    ((Action)a)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void RequestQuit()
        {
            if (quit) return;
            Engine.SendToAll("OnApplicationQuit", null);
            quit = true;
        }
    }
}
