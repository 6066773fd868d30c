// Stand-in for what a scene file gives a component's serialized fields (no Unity type of this name): values from
// data/scene.json by component type and field name, no null strings/arrays/lists, new [Serializable] instances,
// ScriptableObjects from data/<TypeName>.json, and blank placeholders for other missing references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const int MaxDepth = 3;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static Dictionary<string, JsonElement> scene;
        private static readonly Dictionary<Type, ScriptableObject> assets = new Dictionary<Type, ScriptableObject>();
        private static readonly List<Type> filling = new List<Type>();

        internal static void Reset()
        {
            scene = null;
            assets.Clear();
            filling.Clear();
        }

        internal static void Fill(Component c, int depth)
        {
            Type type = c.GetType();
            filling.Add(type);
            try
            {
                for (Type t = type; t != null && !Cloner.IsEngineBase(t); t = t.BaseType)
                {
                    bool standIn = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!IsSerialized(f)) continue;
                        JsonElement json;
                        if (FindSceneValue(type, f.Name, out json))
                        {
                            try
                            {
                                object given = Convert(json, f.FieldType, 0);
                                if (given == null) given = Blank(f.FieldType, f.Name, c, depth, !standIn);
                                else FillNullElements(given, f.Name, c, depth, !standIn);
                                f.SetValue(c, given);
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("scene.json " + type.Name + "." + f.Name + ": " + e.Message);
                            }
                            continue;
                        }
                        object current = f.GetValue(c);
                        Object asObject = current as Object;
                        if (current != null && (ReferenceEquals(asObject, null) || asObject != null))
                        {
                            Complete(current, 0);
                            continue;
                        }
                        object made = Blank(f.FieldType, f.Name, c, depth, !standIn);
                        if (made != null) f.SetValue(c, made);
                    }
                }
            }
            finally
            {
                filling.RemoveAt(filling.Count - 1);
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // ---- scene.json: { "ComponentType": { "field": value, ... }, ... } ----

        private static bool FindSceneValue(Type type, string field, out JsonElement value)
        {
            if (scene == null) scene = LoadScene();
            for (Type t = type; t != null && !Cloner.IsEngineBase(t); t = t.BaseType)
            {
                JsonElement section;
                if ((scene.TryGetValue(t.FullName.Replace('+', '.'), out section) || scene.TryGetValue(t.Name, out section))
                    && section.ValueKind == JsonValueKind.Object && section.TryGetProperty(field, out value))
                {
                    return true;
                }
            }
            value = default(JsonElement);
            return false;
        }

        private static Dictionary<string, JsonElement> LoadScene()
        {
            Dictionary<string, JsonElement> result = new Dictionary<string, JsonElement>();
            string path = Path.Combine(Application.dataPath, "scene.json");
            if (!File.Exists(path)) return result;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), Options))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject()) result[p.Name] = p.Value.Clone();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("scene.json: " + e.Message);
            }
            return result;
        }

        private static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        // ---- values for fields nobody set ----

        private static object Blank(Type ft, string fieldName, Component owner, int depth, bool placeholders)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (IsList(ft)) return Activator.CreateInstance(ft);
            // An unassigned ScriptableObject field gets the one shared instance for its type from
            // Asset, where Unity leaves the reference null.
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) return Asset(ft);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                // Unity leaves an unassigned GameObject or Component reference null; here it gets
                // a placeholder GameObject parented under the owner. It stays null only for fields
                // declared on stub types, at MaxDepth or deeper, when the owner has no GameObject,
                // or when a type still being filled could take the reference.
                if (typeof(GameObject) == ft || typeof(Component).IsAssignableFrom(ft))
                {
                    if (!placeholders || depth >= MaxDepth || owner.gameObject == null) return null;
                    foreach (Type t in filling) if (ft.IsAssignableFrom(t)) return null;
                    return Placeholder(ft, fieldName, owner, depth);
                }
                // Other engine objects, such as a Material or Texture2D, are made new and named
                // after the field, where Unity leaves an unassigned one null.
                Object asset = NewAsset(ft);
                if (asset != null) asset.name = fieldName;
                return asset;
            }
            if (IsPlainSerializable(ft)) return Complete(New(ft), 0);
            return null;
        }

        // scene.json may list references as nulls ("_buttons": [null, null]): each becomes a placeholder.
        private static void FillNullElements(object value, string fieldName, Component owner, int depth, bool placeholders)
        {
            IList list = value as IList;
            if (list == null) return;
            Type et = value.GetType().IsArray ? value.GetType().GetElementType() : value.GetType().GetGenericArguments()[0];
            if (!typeof(Object).IsAssignableFrom(et)) return;
            for (int i = 0; i < list.Count; i++)
            {
                // A null entry in an object-reference array or list from scene.json becomes a
                // placeholder named after the field plus its index, where Unity keeps the entry
                // null.
                if (list[i] == null) list[i] = Blank(et, fieldName + i, owner, depth, placeholders);
            }
        }

        private static object Placeholder(Type ft, string fieldName, Component owner, int depth)
        {
            Type concrete = Concrete(ft);
            if (concrete == null) return null;
            GameObject go = new GameObject(fieldName);
            go.placeholder = true;
            go.blank = true;
            go.transform.SetParent(owner.transform, false);
            if (ft == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(concrete)) return go.transform;
            return Engine.AddComponent(go, concrete, depth + 1);
        }

        // The type itself, or for an abstract one the first concrete type derived from it in its assembly.
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract && !t.IsInterface) return t;
            foreach (Type c in t.Assembly.GetTypes())
            {
                if (!c.IsAbstract && t.IsAssignableFrom(c) && !c.ContainsGenericParameters) return c;
            }
            return null;
        }

        private static Object NewAsset(Type ft)
        {
            if (ft == typeof(Material)) return new Material(Shader.Find("Standard"));
            if (ft == typeof(Texture2D)) return new Texture2D(1, 1, TextureFormat.RGB24, false);
            if (ft == typeof(RenderTexture)) return new RenderTexture(1, 1, 0);
            Type concrete = Concrete(ft);
            if (concrete == null) return null;
            try
            {
                return (Object)Activator.CreateInstance(concrete, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        // One instance per ScriptableObject type: from data/<TypeName>.json when that file exists, else blank.
        private static ScriptableObject Asset(Type ft)
        {
            ScriptableObject so;
            if (assets.TryGetValue(ft, out so) && so != null) return so;
            string path = Path.Combine(Application.dataPath, ft.Name + ".json");
            so = null;
            if (File.Exists(path))
            {
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), Options))
                    {
                        so = (ScriptableObject)Convert(doc.RootElement, ft, 0);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(ft.Name + ".json: " + e.Message);
                }
            }
            if (so == null) so = (ScriptableObject)Complete(New(ft), 0);
            so.name = ft.Name;
            assets[ft] = so;
            return so;
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        private static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.ContainsGenericParameters;
        }

        private static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // Strings, arrays and lists inside a [Serializable] class (or asset) never null; nested classes made.
        private static object Complete(object value, int depth)
        {
            if (value == null || depth > 6) return value;
            Type type = value.GetType();
            if (!IsPlainSerializable(type) && !(value is ScriptableObject)) return value;
            for (Type t = type; t != null && t != typeof(object) && !Cloner.IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f)) continue;
                    object current = f.GetValue(value);
                    if (current != null)
                    {
                        if (IsPlainSerializable(current.GetType())) Complete(current, depth + 1);
                        continue;
                    }
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(value, "");
                    else if (ft.IsArray) f.SetValue(value, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsList(ft)) f.SetValue(value, Activator.CreateInstance(ft));
                    else if (IsPlainSerializable(ft) && ft != type) f.SetValue(value, Complete(New(ft), depth + 1));
                }
            }
            return value;
        }

        // ---- JSON to a field's type ----

        internal static object Convert(JsonElement e, Type t, int depth)
        {
            if (depth > 32) throw new InvalidOperationException("too deep");
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            Type nullable = Nullable.GetUnderlyingType(t);
            if (nullable != null) t = nullable;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.String) return bool.Parse(e.GetString());
                if (e.ValueKind == JsonValueKind.Number) return e.GetDouble() != 0;
                return e.GetBoolean();
            }
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    if (t == typeof(char)) return e.GetString()[0];
                    return System.Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                }
                bool integral = t != typeof(float) && t != typeof(double) && t != typeof(decimal);
                if (integral)
                {
                    long whole;
                    if (e.TryGetInt64(out whole)) return System.Convert.ChangeType(whole, t, CultureInfo.InvariantCulture);
                    return System.Convert.ChangeType(Math.Round(e.GetDouble()), t, CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                List<object> items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) items.Add(Convert(item, et, depth + 1));
                Array array = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, et, depth + 1));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t))
            {
                // Unlike a Unity scene, which can assign any object reference, scene.json cannot
                // give a GameObject, Component or other non-ScriptableObject engine object; the
                // throw is logged by the caller and the field is left as it was.
                throw new NotSupportedException("a " + t.Name + " cannot be given in JSON");
            }
            if (e.ValueKind != JsonValueKind.Object) throw new FormatException("expected an object for " + t.Name);
            object value = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = FindField(t, p.Name);
                if (f == null || f.IsLiteral) continue;
                f.SetValue(value, Convert(p.Value, f.FieldType, depth + 1));
            }
            return t.IsValueType ? value : Complete(value, 0);
        }

        private static FieldInfo FindField(Type t, string name)
        {
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                FieldInfo f = bt.GetField(name, Fields);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }
    }
}
