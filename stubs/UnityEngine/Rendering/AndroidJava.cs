// Stand-in for Unity's Java bridge: this is not Android, so creating a Java object throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject(" + className + "): not running on Android");
        }

        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default;
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default;
        }

        public T GetStatic<T>(string fieldName)
        {
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
