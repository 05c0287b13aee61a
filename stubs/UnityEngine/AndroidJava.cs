// Plain stand-in for Unity's Java bridge: AndroidJavaClass and AndroidJavaObject reach, by
// reflection, the stand-in Java classes under stubs/Android by their Java names (C# namespace and
// class = Java package and class). AndroidJavaObject arguments are unwrapped and returned objects
// wrapped.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly object instance;
        internal readonly Type type;

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        public void Call(string methodName, params object[] args) { Invoke<object>(instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Invoke<T>(instance, methodName, args); }

        protected T Invoke<T>(object target, string methodName, object[] args)
        {
            MethodInfo method = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            object[] unwrapped = args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
            return Wrap<T>(method.Invoke(target, unwrapped));
        }

        protected static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null)
            {
                return (T)(object)new AndroidJavaObject(value, value.GetType());
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, typeof(AndroidJavaClass).Assembly.GetType(className, true)) { }

        public T GetStatic<T>(string fieldName) { return Wrap<T>(type.GetField(fieldName).GetValue(null)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Invoke<T>(null, methodName, args); }
    }
}
