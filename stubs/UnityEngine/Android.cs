// Stand-in of the Unity engine: the Java bridge of Android players. There is no Java here: calls do nothing and return defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        /// <summary>Another placeholder object for object results, else the default of the type.</summary>
        internal static T Default<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(what);
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Default<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Default<T>(methodName);
        }

        public T Get<T>(string fieldName)
        {
            return Default<T>(fieldName);
        }

        public void Set<T>(string fieldName, T val)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return Default<T>(fieldName);
        }

        public void SetStatic<T>(string fieldName, T val)
        {
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return m_className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
