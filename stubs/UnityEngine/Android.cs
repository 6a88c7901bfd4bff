// Stand-in for Unity's Android bridge (not Unity's code). The Java plugins on the device are not
// rebuilt: each call is written to the log as one line naming class, method and arguments, and
// statics are kept so GetStatic reads what SetStatic wrote.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("[Android] new " + className + Format(args));
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { Debug.Log("[Android] " + className + "." + methodName + Format(args)); }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }

        public void SetStatic<T>(string fieldName, T val)
        {
            statics[className + "." + fieldName] = val;
            Debug.Log("[Android] " + className + "." + fieldName + " = " + Format(val));
        }

        public T GetStatic<T>(string fieldName)
        {
            object value;
            return statics.TryGetValue(className + "." + fieldName, out value) ? (T)value : default(T);
        }

        public void Dispose() { }

        private static string Format(object[] args) { return "(" + string.Join(", ", args.Select(Format)) + ")"; }

        private static string Format(object arg) { return arg is string ? "\"" + arg + "\"" : Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
