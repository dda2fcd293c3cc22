/*
 * A Singleton that lives across scene loads: the object made for Instance is kept when a scene
 * changes.
 */
using UnityEngine;

namespace MelriLor.Core
{
    public abstract class SingletonBehaviour<T> : Singleton<T> where T : MonoBehaviour
    {
        public new static T Instance
        {
            get
            {
                T instance = Singleton<T>.Instance;
                DontDestroyOnLoad(instance.gameObject);
                return instance;
            }
        }
    }
}
