/*
 * Lets a scriptable object asset be used implicitly as its converted value. A null or destroyed
 * asset converts to the default of T.
 */
using UnityEngine;

namespace MazeEngine
{
    public abstract class ConvertibleScriptableObject<T> : ScriptableObject
    {
        public static implicit operator T(ConvertibleScriptableObject<T> obj)
        {
            return obj == null ? default(T) : obj.Convert();
        }

        public abstract T Convert();
    }
}
