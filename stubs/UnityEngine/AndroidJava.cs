// Stand-in for Unity's Java bridge (AndroidJavaClass/Object/Runnable): calls go by Java class name to the C# stand-ins in stubs/Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        // Java class name -> the type that answers for it.
        static readonly Dictionary<string, Type> JavaClasses = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "cn.pritavio.stone.SinaWeiboInvoker", typeof(SinaWeiboInvoker) },
            { "AdsInvoker", typeof(AdsInvoker) },
            { "cn.pritavio.stone.StoreInvoker", typeof(StoreInvoker) },
        };

        internal readonly Type JavaType;
        internal readonly object Instance;

        // Wraps an object the stand-ins hand back to the game.
        public AndroidJavaObject(object instance)
        {
            Instance = instance;
            JavaType = instance.GetType();
        }

        protected AndroidJavaObject(Type javaType)
        {
            JavaType = javaType;
        }

        internal static Type Lookup(string className)
        {
            Type t;
            if (!JavaClasses.TryGetValue(className, out t))
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        public void Call(string methodName, params object[] args) { Invoke(Instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(Instance, methodName, args)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(null, methodName, args)); }
        /// <summary>
        /// Falls back to a public static property when no field has that name, whereas Unity reads
        /// Java static fields only.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return Convert<T>(Read(null, fieldName)); }

        object Invoke(object target, string name, object[] args)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // The first same-named method whose parameters accept the arguments is taken, whereas
            // Unity resolves the call through a JNI signature built from the argument types.
            foreach (MethodInfo m in JavaType.GetMethods(flags).Where(m => m.Name == name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length)
                    continue;
                object[] actual = Unwrap(args, ps);
                if (actual != null)
                    return m.Invoke(target, actual);
            }
            throw new Exception("java.lang.NoSuchMethodError: " + JavaType.Name + "." + name + " with " + args.Length + " argument(s)");
        }

        object Read(object target, string name)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            FieldInfo f = JavaType.GetField(name, flags);
            if (f != null)
                return f.GetValue(target);
            PropertyInfo p = JavaType.GetProperty(name, flags);
            if (p != null)
                return p.GetValue(target);
            throw new Exception("java.lang.NoSuchFieldError: " + JavaType.Name + "." + name);
        }

        // Fits the arguments to the parameters (a wrapped object is passed as itself or as what it wraps); null when they do not fit.
        static object[] Unwrap(object[] args, ParameterInfo[] ps)
        {
            object[] result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i];
                Type pt = ps[i].ParameterType;
                if (a == null || pt.IsInstanceOfType(a))
                    result[i] = a;
                else if (a is AndroidJavaObject w && w.Instance != null && pt.IsInstanceOfType(w.Instance))
                    result[i] = w.Instance;
                else
                    return null;
            }
            return result;
        }

        static T Convert<T>(object value)
        {
            if (value == null)
                return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value);
            if (value is T t)
                return t;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Lookup(className)) { }
    }
}
