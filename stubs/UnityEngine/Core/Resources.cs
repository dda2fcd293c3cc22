// Stand-in for Unity's Resources, TextAsset and JsonUtility: the game's shipped data under Resources/ beside the program.
// A .txt, .json or .bytes file loads as a TextAsset; a .json file loads as a ScriptableObject whose serialized fields it
// fills (a field that refers to an asset holds that asset's Resources path). Anything else is missing and loads as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // An asset kept under its own type is found whatever type is asked, as long as it is one.
            string prefix = path + "|";
            var cached = loaded.FirstOrDefault(e => e.Key.StartsWith(prefix) && e.Value != null && systemTypeInstance.IsInstanceOfType(e.Value)).Value;
            if (cached != null)
            {
                return cached;
            }
            string key = prefix + systemTypeInstance.FullName;
            string file = textExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            Object asset = null;
            if (file != null && typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && file.EndsWith(".json"))
            {
                var instance = (ScriptableObject)Activator.CreateInstance(systemTypeInstance, true);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), instance);
                instance.Created();
                asset = instance;
            }
            else if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
                .Distinct().Select(Load<T>).Where(a => a != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the loaded cache keeps every asset, unlike Unity, which
            // frees assets that nothing references.
            return new AsyncOperation();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unity refuses types derived from UnityEngine.Object here; this stub creates them, and a
        /// ScriptableObject made this way gets no Awake or OnEnable.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            object instance = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, instance);
            return (T)instance;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var document = JsonDocument.Parse(json))
            {
                Fill(objectToOverwrite, document.RootElement);
            }
        }

        private static object Fill(object target, JsonElement json)
        {
            for (var type = target.GetType(); type != null && type != typeof(ScriptableObject) && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsNotSerialized
                        && json.ValueKind == JsonValueKind.Object && json.TryGetProperty(field.Name, out var value))
                    {
                        field.SetValue(target, Convert(value, field.FieldType));
                    }
                }
            }
            return target;
        }

        private static object Convert(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(json.GetDouble(), type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Load(json.GetString(), type);
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = json.EnumerateArray().Select(e => Convert(e, elementType)).ToArray();
                var array = Array.CreateInstance(elementType, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            return Fill(Cloner.New(type), json);
        }
    }
}
