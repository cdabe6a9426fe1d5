// Stand-in for Unity's Resources and its serializer: Resources.Load reads <dataPath>/Resources. A .txt/.json/.bytes
// file is a TextAsset, a .png/.jpg file a Texture2D; .asset and .prefab files are JSON: {"type": "...", fields...} for a ScriptableObject and
// {"name": "...", "components": [{"type": "...", fields...}]} for a prefab. A field holding an asset takes its path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Load looks in its cache first, then tries each file named by the path with any extension,
    /// keeping the first one its extension turns into an asset. Serialization then fills .asset and
    /// .prefab objects field by field, loading nested assets by path through Load and building
    /// lists, arrays and plain classes recursively.
    /// </summary>
    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; private set; }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            if (s_loaded.TryGetValue(path, out asset)) return asset;
            string full_path = Path.Combine(Application.dataPath, "Resources", path);
            string directory = Path.GetDirectoryName(full_path);
            if (!Directory.Exists(directory)) return null;
            foreach (string file in Directory.GetFiles(directory, Path.GetFileName(full_path) + ".*"))
            {
                asset = load_file(file);
                if (asset == null) continue;
                asset.name = Path.GetFileName(path);
                s_loaded[path] = asset;
                return asset;
            }
            return null;
        }

        private static Object load_file(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".txt": case ".json": case ".bytes": case ".csv": case ".xml":
                    return new TextAsset(File.ReadAllBytes(file));
                case ".png": case ".jpg":
                    var texture = new Texture2D(2, 2);
                    return texture.LoadImage(File.ReadAllBytes(file)) ? texture : null;
                case ".asset":
                    using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        var asset = (Object)Activator.CreateInstance(Serialization.find_type(document.RootElement.GetProperty("type").GetString()), true);
                        Serialization.fill(asset, document.RootElement);
                        return asset;
                    }
                case ".prefab":
                    using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        var prefab = new GameObject(document.RootElement.GetProperty("name").GetString(), false);
                        foreach (var element in document.RootElement.GetProperty("components").EnumerateArray())
                        {
                            var component = (Component)Activator.CreateInstance(Serialization.find_type(element.GetProperty("type").GetString()), true);
                            Serialization.fill(component, element);
                            component.gameObject = prefab;
                            prefab.m_components.Add(component);
                        }
                        return prefab;
                    }
                default:
                    return null;
            }
        }

        internal static void reset() { s_loaded.Clear(); }
    }

    /// <summary>What Unity's serializer does for the stand-in: which fields are serialized, and how they are filled.</summary>
    internal static class Serialization
    {
        internal static Type find_type(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(name);
                if (type != null) return type;
            }
            throw new TypeLoadException("No type " + name);
        }

        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized], down the class hierarchy.</summary>
        internal static IEnumerable<FieldInfo> serialized_fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly) continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) yield return field;
                }
            }
        }

        internal static void copy_fields(object from, object to)
        {
            // Unlike Unity, which gives the copy its own lists and nested values, a
            // reference-typed field here is shared between the original and the copy.
            foreach (var field in serialized_fields(from.GetType())) field.SetValue(to, field.GetValue(from));
        }

        internal static void fill(object target, JsonElement element)
        {
            foreach (var field in serialized_fields(target.GetType()))
            {
                JsonElement value;
                if (element.TryGetProperty(field.Name, out value)) field.SetValue(target, convert(value, field.FieldType));
            }
        }

        private static object convert(JsonElement value, Type type)
        {
            if (value.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value.GetString());
            if (type.IsEnum) return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
            if (type == typeof(string) || type.IsPrimitive) return value.Deserialize(type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var item_type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (var item in value.EnumerateArray()) items.Add(convert(item, item_type));
                var array = Array.CreateInstance(item_type, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            // Unlike Unity, which serializes only classes marked [Serializable], any class is
            // filled here.
            var instance = Activator.CreateInstance(type, true);
            fill(instance, value);
            return instance;
        }
    }
}
