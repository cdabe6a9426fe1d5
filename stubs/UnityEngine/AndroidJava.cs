// Stand-in for Unity's Android JNI bridge: a Java class name is the full name of a C# stand-in type (under
// stubs/Plugins), whose static methods CallStatic invokes by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly Type m_class;
        private readonly object m_instance;

        internal AndroidJavaObject(Type java_class, object instance)
        {
            m_class = java_class;
            m_instance = instance;
        }

        /// <summary>Calls a static method of the object's class.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = m_class.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(result == null ? null : new AndroidJavaObject(result.GetType(), result));
            }
            return (T)result;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            m_class.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Serialization.find_type(className), null) { }
    }
}
