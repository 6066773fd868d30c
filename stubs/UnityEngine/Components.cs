// Stand-in for UnityEngine's built-in components: renderers, Camera, Canvas, CanvasGroup, Animator, ParticleSystem, Rigidbody, colliders; they keep state, nothing is drawn or simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;
        private Material instance;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            // With no material set, sprite renderers and placeholder objects get a new material
            // made here; Unity returns the material the renderer was given.
            get { if (shared == null && (this is SpriteRenderer || gameObject != null && gameObject.placeholder)) shared = new Material(Shader.Find("Standard")); return shared; }
            set { shared = value; instance = null; }
        }

        // Like the engine: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null)
                {
                    instance = new Material(shared);
                    shared = instance;
                }
                return instance;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        // The camera tagged MainCamera, else the first active one.
        public static Camera main
        {
            // Unity returns null when no enabled camera carries the MainCamera tag; here any
            // enabled camera on an active object is used instead.
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        private float HalfHeight { get { return orthographicSize; } }
        private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        // An orthographic camera looking down +z from its position.
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            // Rotation and perspective are ignored here, unlike Unity, which uses the camera's
            // full projection and orientation.
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * HalfWidth, p.y + (v.y - 0.5f) * 2f * HalfHeight, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * HalfWidth) + 0.5f, (w.y - p.y) / (2f * HalfHeight) + 0.5f, w.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }

        internal Vector2 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector2(v.x * Screen.width, v.y * Screen.height);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();
        internal string state;

        public static int StringToHash(string name) { return Shader.PropertyToID("anim:" + name); }

        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            string key = id.ToString();
            if (!triggers.Contains(key)) triggers.Add(key);
        }

        public void ResetTrigger(string name) { triggers.Remove(StringToHash(name).ToString()); }
    }

    public sealed class ParticleSystem : Component
    {
        internal int emitted;

        // A play lasts the engine's default duration, 5 s of game time; nothing is drawn.
        private float playEnd = float.NegativeInfinity;

        public bool isPlaying { get { return Time.time < playEnd; } }

        public int maxParticles { get; set; } = 1000;

        public void Play() { playEnd = Time.time + 5f; }

        public void Emit(int count) { emitted += count; }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }
}
