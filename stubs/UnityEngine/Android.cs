// Stand-in for Unity's bridge to Java on Android (AndroidJavaObject, AndroidJavaClass, AndroidJNI).
// No Java VM runs here: making a Java object or class throws, and no Java exception is pending.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("No Java VM to make " + className + " in");
        }

        public T GetStatic<T>(string fieldName) { return default(T); }

        public T Call<T>(string methodName, params object[] args) { return default(T); }

        public void Call(string methodName, params object[] args) { }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }

        public static void ExceptionDescribe() { }

        public static void ExceptionClear() { }
    }
}
