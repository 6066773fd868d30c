// Stand-in for UnityEngine.JsonUtility: System.Text.Json over the fields Unity serializes (public, or [SerializeField]).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = CreateOptions();

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        private static JsonSerializerOptions CreateOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(UseSerializedFields);
            JsonSerializerOptions o = new JsonSerializerOptions();
            o.TypeInfoResolver = resolver;
            return o;
        }

        // Objects are written and read through their serialized fields only (properties are not serialized),
        // and are created even without a public parameterless constructor.
        private static void UseSerializedFields(JsonTypeInfo info)
        {
            // Only object contracts are rewritten, so a Dictionary keeps System.Text.Json's own
            // handling and is written and read here, whereas Unity's serializer skips
            // dictionaries.
            if (info.Kind != JsonTypeInfoKind.Object) return;
            Type type = info.Type;
            info.Properties.Clear();
            info.CreateObject = () => Activator.CreateInstance(type, true);
            foreach (FieldInfo field in SerializedFields(type))
            {
                FieldInfo f = field;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = target => f.GetValue(target);
                p.Set = (target, value) => f.SetValue(target, value);
                info.Properties.Add(p);
            }
        }

        // Base class fields first, then each class's own in declaration order.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> result = new List<FieldInfo>();
            if (type.BaseType != null && type.BaseType != typeof(object)) result.AddRange(SerializedFields(type.BaseType));
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (FieldInfo f in type.GetFields(flags))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                // The field's type is not checked for [Serializable] here, so a field of a plain
                // class is written too, whereas Unity skips such a field.
                if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) result.Add(f);
            }
            return result;
        }
    }
}
