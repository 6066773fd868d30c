// Stand-in for UnityEngine's assets: Material (stores its values), Shader, Texture/Texture2D/RenderTexture (sized blanks), Sprite, Mesh, ScriptableObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// Unity's Shader.Find returns null when no shader has that name; this stub never does, and
        /// makes and caches a nameless-content shader for any name asked.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (found)
            {
                Shader s;
                if (!found.TryGetValue(name, out s) || s.destroyed)
                {
                    s = new Shader();
                    s.name = name;
                    found[name] = s;
                }
                return s;
            }
        }

        // The same name always gives the same id.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        internal Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            name = source.name + " (Instance)";
            foreach (KeyValuePair<int, float> kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (KeyValuePair<int, Color> kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(Shader.PropertyToID(name), out v) ? v : 0f;
        }

        public void SetFloat(string name, float value) { floats[Shader.PropertyToID(name)] = value; }

        public void SetFloat(int nameID, float value) { floats[nameID] = value; }

        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// ReadPixels and Apply do nothing here: unlike Unity, no pixels are read from the active
        /// render target and nothing is uploaded, so the texture keeps only its size.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object { }

    public sealed class Mesh : Object { }

    public class ScriptableObject : Object { }
}
