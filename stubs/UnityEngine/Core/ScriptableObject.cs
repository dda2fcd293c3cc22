// Stand-in for Unity's ScriptableObject: a data object that gets Awake and OnEnable when created.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            instance.Created();
            return instance;
        }

        internal void Created()
        {
            Messages.Send(this, "Awake");
            Messages.Send(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (!destroyed)
            {
                Messages.Send(this, "OnDisable");
                Messages.Send(this, "OnDestroy");
            }
            base.DestroyNow();
        }
    }
}
