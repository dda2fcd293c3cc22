/*
 * Base of a component that exists once: Instance is the living one, found in the scene or, when there
 * is none, made on a GameObject of its own.
 */
using UnityEngine;

namespace MelriLor.Core
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_instance;
            }
        }
    }
}
