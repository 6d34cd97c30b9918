// Stand-in for the engine's device bridges: the Android Java bridge answers each call with a new
// bridge object or the type's default (there is no Android runtime here), and a screen capture
// draws nothing.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static object Answer<T>(string className) { return typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className) : (object)default(T); }

        public T Call<T>(string method, params object[] args) { return (T)Answer<T>(className); }
        public void Call(string method, params object[] args) { }
        public T CallStatic<T>(string method, params object[] args) { return (T)Answer<T>(className); }
        public T GetStatic<T>(string field) { return typeof(T) == typeof(string) ? (T)(object)field : (T)Answer<T>(className); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
    }
}
