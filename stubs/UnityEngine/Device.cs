// Stand-in for the engine's device bridges: the Android Java bridge records the calls made through
// it (there is no Android runtime here), and a screen capture records the file it was asked for
// (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        /// <summary>Every call made through the bridge, as "Class.method" lines.</summary>
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; Calls.Add("new " + className); }

        static object Answer<T>(string className) { return typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className) : (object)default(T); }

        public T Call<T>(string method, params object[] args) { Calls.Add(className + "." + method); return (T)Answer<T>(className); }
        public void Call(string method, params object[] args) { Calls.Add(className + "." + method); }
        public T CallStatic<T>(string method, params object[] args) { Calls.Add(className + "." + method); return (T)Answer<T>(className); }
        public void CallStatic(string method, params object[] args) { Calls.Add(className + "." + method); }
        public T Get<T>(string field) { Calls.Add(className + "." + field); return (T)Answer<T>(className); }
        public T GetStatic<T>(string field)
        {
            Calls.Add(className + "." + field);
            return typeof(T) == typeof(string) ? (T)(object)field : (T)Answer<T>(className);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class ScreenCapture
    {
        /// <summary>The screenshots asked for, by file name.</summary>
        public static readonly List<string> Captures = new List<string>();
        public static void CaptureScreenshot(string filename) { Captures.Add(filename); }
    }
}
