// Stands in for Unity's Android bridge: no device here, so each call is logged with its class, method and arguments.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string _description;

        public AndroidJavaObject(string className, params object[] args)
        {
            _description = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
        }

        public override string ToString() => _description;

        public void Call(string methodName, params object[] args) => Log(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Result<T>(Log(methodName, args));

        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Log(methodName, args));

        public T GetStatic<T>(string fieldName) => Result<T>(_description + "." + fieldName);

        string Log(string methodName, object[] args)
        {
            string call = _description + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
            Debug.Log("Android: " + call);
            return call;
        }

        /// <summary>Object results are stand-in objects named after the call that gave them.</summary>
        static T Result<T>(string call)
        {
            if (typeof(T) == typeof(string))
                return (T)(object)call;
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(call);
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
