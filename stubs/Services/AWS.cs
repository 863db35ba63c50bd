// Stand-in for the AWS SDK's Amazon.Util.Internal.AndroidInterop, which calls Java through Unity's
// Android bridge. No Java VM runs here, so every call answers null or the type's default.
namespace Amazon.Util.Internal
{
    public static class AndroidInterop
    {
        public static object GetAndroidContext() { return null; }

        public static object GetJavaObjectStatically(string javaClass, string methodName) { return null; }

        public static T GetStaticJavaField<T>(string javaClass, string fieldName) { return default(T); }

        public static T GetJavaField<T>(object androidJavaObject, string fieldName) { return default(T); }

        public static T CallMethod<T>(object androidJavaObject, string methodName, params object[] args) { return default(T); }

        public static object CallMethod(object androidJavaObject, string methodName, params object[] args) { return null; }
    }
}
