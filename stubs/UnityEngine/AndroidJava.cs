// Stand-in for Unity's Android JNI bridge: a Java class name is the full name of a C# stand-in type (under
// stubs/Plugins, or the device's own below), whose methods and static fields are reached by reflection.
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
            return wrap<T>(m_class.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            m_class.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }

        /// <summary>Calls a method of the object.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            return wrap<T>(m_class.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance).Invoke(m_instance, args));
        }

        /// <summary>Reads a static field of the class.</summary>
        public T GetStatic<T>(string fieldName)
        {
            return wrap<T>(m_class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));
        }

        private static T wrap<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(result == null ? null : new AndroidJavaObject(result.GetType(), result));
            }
            return (T)result;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Serialization.find_type(className), null) { }
    }
}

// The stand-in device's Android side: the activity and its package manager. The installed packages are the setting
// UNITY_INSTALLED_PACKAGES (comma-separated package names).
namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        public android.content.pm.PackageManager getPackageManager() { return new android.content.pm.PackageManager(); }
    }
}

namespace android.content.pm
{
    public class PackageManager
    {
        /// <summary>An intent (here the package name) when the package is installed, else null.</summary>
        public object getLaunchIntentForPackage(string packageName)
        {
            string installed = System.Environment.GetEnvironmentVariable("UNITY_INSTALLED_PACKAGES") ?? string.Empty;
            return System.Array.IndexOf(installed.Split(','), packageName) >= 0 ? packageName : null;
        }
    }
}
