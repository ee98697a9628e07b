// Stand-in for the Unity engine's Android bridge (AndroidJavaObject/Class, AndroidJNI): a device stand-in that records
// every call in AndroidJavaObject.Calls and returns default values (or values the host sets with SetReturn).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's own lower-case name
	// Holds nothing: CreateJNIArgArray keeps the arguments beside the array.
	public struct jvalue { }
#pragma warning restore CS8981

	// Host side: one recorded call ("<init>" for a constructor).
	public sealed class AndroidCall
	{
		public string ClassName { get; }
		public string Method { get; }
		public object[] Args { get; }

		internal AndroidCall(string className, string method, object[] args)
		{
			ClassName = className;
			Method = method;
			Args = args == null ? new object[0] : (object[])args.Clone();
		}

		public override string ToString() { return ClassName + "." + Method + "(" + string.Join(", ", Array.ConvertAll(Args, a => a == null ? "null" : a.ToString())) + ")"; }
	}

	public class AndroidJavaObject : IDisposable
	{
		// Host side: every call since the last Player.Reset, in order.
		public static readonly List<AndroidCall> Calls = new List<AndroidCall>();

		static readonly Dictionary<string, object> s_Returns = new Dictionary<string, object>();
		static readonly Dictionary<IntPtr, object> s_Handles = new Dictionary<IntPtr, object>();
		static long s_NextHandle = 0x1000;

		internal readonly string m_ClassName;
		object[] m_CtorArgs = new object[0];
		readonly IntPtr m_RawObject;
		readonly IntPtr m_RawClass;

		// Host side: what CallStatic<T> named `member` of `className` returns (else default(T);
		// a method returning AndroidJavaObject gives a new stand-in object of the same class). Cleared by Player.Reset.
		public static void SetReturn(string className, string member, object value) { s_Returns[className + "." + member] = value; }

		public AndroidJavaObject(string className, params object[] args) : this(className, false)
		{
			m_CtorArgs = args == null ? new object[0] : (object[])args.Clone();
			Record(className, "<init>", args);
		}

		// A java.lang.String made from one value shows that value; others show "class(args)".
		public override string ToString()
		{
			if (m_ClassName == "java.lang.String" && m_CtorArgs.Length == 1)
				return m_CtorArgs[0] == null ? "null" : m_CtorArgs[0].ToString();
			return m_ClassName + "(" + string.Join(", ", Array.ConvertAll(m_CtorArgs, a => a == null ? "null" : a.ToString())) + ")";
		}

		internal AndroidJavaObject(string className, bool isClass)
		{
			m_ClassName = className;
			m_RawClass = NewHandle(className);
			m_RawObject = isClass ? IntPtr.Zero : NewHandle(this);
		}

		internal static IntPtr NewHandle(object target)
		{
			var h = new IntPtr(s_NextHandle++);
			s_Handles[h] = target;
			return h;
		}

		internal static object FromHandle(IntPtr h) { return s_Handles.TryGetValue(h, out object o) ? o : null; }

		internal static void Record(string className, string method, object[] args) { Calls.Add(new AndroidCall(className, method, args)); }

		T Return<T>(string member)
		{
			if (s_Returns.TryGetValue(m_ClassName + "." + member, out object v))
				return v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(m_ClassName, false);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { Record(m_ClassName, methodName, args); }

		public void CallStatic(string methodName, params object[] args) { Record(m_ClassName, methodName, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Record(m_ClassName, methodName, args);
			return Return<ReturnType>(methodName);
		}

		public IntPtr GetRawObject() { return m_RawObject; }
		public IntPtr GetRawClass() { return m_RawClass; }

		public void Dispose() { }

		internal static void Reset()
		{
			Calls.Clear();
			s_Returns.Clear();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public static class AndroidJNIHelper
	{
		// jvalue arrays made here remember their C# arguments, so AndroidJNI can record them.
		internal static readonly ConditionalWeakTable<jvalue[], object[]> s_ArgsOf = new ConditionalWeakTable<jvalue[], object[]>();

		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature = "")
		{
			return AndroidJavaObject.NewHandle(new KeyValuePair<IntPtr, string>(javaClass, methodName));
		}

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			var values = new jvalue[args.Length];
			s_ArgsOf.AddOrUpdate(values, (object[])args.Clone());
			return values;
		}
	}

	public static class AndroidJNI
	{
		// Recorded as a call of the object's class (arguments as given to CreateJNIArgArray); returns a null reference.
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			string className = AndroidJavaObject.FromHandle(obj) is AndroidJavaObject o ? o.m_ClassName : "<unknown>";
			string method = AndroidJavaObject.FromHandle(methodID) is KeyValuePair<IntPtr, string> m ? m.Value : "<unknown>";
			AndroidJNIHelper.s_ArgsOf.TryGetValue(args, out object[] recorded);
			AndroidJavaObject.Record(className, method, recorded);
			return IntPtr.Zero;
		}
	}
}
