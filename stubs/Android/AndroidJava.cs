// Stand-in for the engine's Android interop: Java classes and objects, routed by class name to the C# plug-in stand-ins.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AndroidPlugins;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal Type type;
		internal object impl;

		internal AndroidJavaObject()
		{
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			type = Native.Classes[className];
			impl = Activator.CreateInstance(type, Unwrap(args));
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(impl, methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(impl, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(null, methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(null, methodName, args));
		}

		public IntPtr GetRawObject()
		{
			return AndroidJNI.Handle(this);
		}

		public IntPtr GetRawClass()
		{
			return AndroidJNI.Handle(type);
		}

		/// <summary>
		/// Releases nothing in this stub, whereas Unity's Dispose frees the Java reference the
		/// object holds.
		/// </summary>
		public void Dispose()
		{
		}

		public override string ToString()
		{
			return impl != null ? impl.ToString() : type.ToString();
		}

		internal object Invoke(object target, string methodName, object[] args)
		{
			var flags = BindingFlags.InvokeMethod | BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			return type.InvokeMember(methodName, flags, null, target, Unwrap(args));
		}

		static T Result<T>(object r)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return r == null ? default(T) : (T)(object)new AndroidJavaObject { type = r.GetType(), impl = r };
			return (T)r;
		}

		// Java objects handed to a plug-in arrive as the C# objects they hold; java.lang.String as its text.
		internal static object[] Unwrap(object[] args)
		{
			var r = new object[args == null ? 0 : args.Length];
			for (int i = 0; i < r.Length; i++)
			{
				var o = args[i] is AndroidJavaObject j ? j.impl : args[i];
				r[i] = o is JavaString s ? s.Value : o;
			}
			return r;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			type = Native.Classes[className];
		}
	}

	public struct jvalue
	{
		internal object value;
	}

	public static class AndroidJNIHelper
	{
		/// <summary>
		/// This stub stores each argument as the object itself; Unity converts them into JNI
		/// values.
		/// </summary>
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			var r = new jvalue[args.Length];
			for (int i = 0; i < args.Length; i++)
				r[i].value = args[i];
			return r;
		}
	}

	// Raw pointers are indices into a table of the objects, classes and method names they stand for.
	public static class AndroidJNI
	{
		static readonly List<object> handles = new List<object>();

		internal static IntPtr Handle(object o)
		{
			int i = handles.IndexOf(o);
			if (i < 0)
			{
				handles.Add(o);
				i = handles.Count - 1;
			}
			return new IntPtr(i + 1);
		}

		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
		{
			return Handle(name);
		}

		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			var o = (AndroidJavaObject)handles[(int)obj - 1];
			var a = Array.ConvertAll(args, v => v.value);
			o.Invoke(o.impl, (string)handles[(int)methodID - 1], a);
		}
	}
}
