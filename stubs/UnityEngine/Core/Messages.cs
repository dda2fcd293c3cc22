// Part of the Unity stand-in: finds and calls the message methods (Awake, Update, ...) that scripts declare, public or not.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (!cache.TryGetValue(key, out var found))
            {
                for (var t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                {
                    foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == (withArgument ? 1 : 0))
                        {
                            found = method;
                            break;
                        }
                    }
                }
                cache[key] = found;
            }
            return found;
        }

        internal static bool Send(object target, string name, object argument = null)
        {
            var method = Find(target.GetType(), name, argument != null) ?? Find(target.GetType(), name, argument == null);
            if (method == null)
            {
                return false;
            }
            Call(target, method, argument);
            return true;
        }

        internal static object Invoke(object target, string name, object argument = null)
        {
            var method = Find(target.GetType(), name, argument != null) ?? Find(target.GetType(), name, argument == null);
            return method == null ? null : Call(target, method, argument);
        }

        private static object Call(object target, MethodInfo method, object argument)
        {
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
