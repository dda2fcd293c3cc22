// Part of the Unity stand-in: Instantiate's cloning of objects and GameObject trees, copying serialized fields
// the way Unity's serializer does and pointing references inside the tree at their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Transform TransformOf(Object obj)
        {
            return obj is GameObject go ? go.transform : (obj as Component)?.transform;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            if (original is GameObject || original is Component)
            {
                var sourceRoot = original is GameObject go ? go : ((Component)original).gameObject;
                var cloneRoot = CloneTree(sourceRoot, map);
                cloneRoot.name = sourceRoot.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component source)
                    {
                        CopyFields(source, pair.Value, map);
                    }
                }
                if (parent != null)
                {
                    cloneRoot.transform.SetParentInternal(parent);
                }
                foreach (var behaviour in cloneRoot.Descendants(true).SelectMany(g => g.components).OfType<Behaviour>())
                {
                    FrameLoop.Register(behaviour);
                }
                foreach (var behaviour in cloneRoot.Descendants(false).SelectMany(g => g.components).OfType<Behaviour>().ToArray())
                {
                    Lifecycle.Refresh(behaviour);
                }
                return (Object)map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            (copy as ScriptableObject)?.Created();
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, true);
            map[source] = clone;
            clone.layer = source.layer;
            clone.tag = source.tag;
            foreach (var component in source.components)
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).isEnabled = behaviour.isEnabled;
                }
            }
            var transform = clone.transform;
            transform.localPosition = source.transform.localPosition;
            transform.localRotation = source.transform.localRotation;
            transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
            {
                var copy = (RectTransform)transform;
                copy.anchorMin = rect.anchorMin;
                copy.anchorMax = rect.anchorMax;
                copy.anchoredPosition = rect.anchoredPosition;
                copy.sizeDelta = rect.sizeDelta;
                copy.pivot = rect.pivot;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParentInternal(transform);
            }
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            return clone;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            bool builtIn = type.Assembly == typeof(Object).Assembly;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || !Serializable(field.FieldType))
                    {
                        continue;
                    }
                    if (builtIn || field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool Serializable(Type type)
        {
            // Arrays of any rank, jagged arrays and nested lists all count as serializable here,
            // though Unity's serializer skips them.
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract && !typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CloneValue(field.GetValue(source), map));
            }
        }

        internal static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field of a custom serializable class stays null in the clone, where Unity's
            // serializer fills it with a new instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    copy.Add(CloneValue(item, map));
                }
                return copy;
            }
            // A UnityEvent comes back as a new, empty instance, so persistent listeners set on the
            // original are lost, while Unity copies them.
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine.Events"))
            {
                return Activator.CreateInstance(type, true);
            }
            var clone = type.IsValueType ? value : New(type);
            // Inside a nested custom class, every non-NonSerialized field of a serializable type
            // is copied, including private ones without SerializeField and readonly ones, which
            // Unity's serializer leaves out.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsNotSerialized && Serializable(field.FieldType))
                {
                    field.SetValue(clone, CloneValue(field.GetValue(value), map));
                }
            }
            return clone;
        }
    }
}
