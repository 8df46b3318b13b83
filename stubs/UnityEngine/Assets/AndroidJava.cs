// Stand-in for the Unity engine's Java bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy): there is no Java side. Each construction, call and field read is recorded in
// AndroidJavaObject.Calls as text such as "android.net.Uri.parse(file:///x.png)" and logged. Calls
// answer default(T), except that a call answering a Java object answers a new stand-in object
// named after the call, so chained calls go on being recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Stand-in only: every recorded call, oldest first (Player.Reset clears it).</summary>
		public static readonly List<string> Calls = new List<string>();

		private readonly string mClassName;

		static AndroidJavaObject()
		{
			Player.Resetting += Calls.Clear;
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			mClassName = className;
			Record("new " + className + "(" + Join(args) + ")");
		}

		internal AndroidJavaObject(string pClassName, bool pRecordNothing)
		{
			mClassName = pClassName;
		}

		public void Call(string methodName, params object[] args)
		{
			Record(mClassName + "." + methodName + "(" + Join(args) + ")");
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			string tCall = mClassName + "." + methodName + "(" + Join(args) + ")";
			Record(tCall);
			return Answer<ReturnType>(tCall);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Call(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Call<ReturnType>(methodName, args);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			string tField = mClassName + "." + fieldName;
			Record(tField);
			return Answer<FieldType>(tField);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return mClassName;
		}

		private static T Answer<T>(string pCall)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(pCall, true);
			}
			if (typeof(T) == typeof(AndroidJavaClass))
			{
				return (T)(object)new AndroidJavaClass(pCall);
			}
			return default(T);
		}

		private static void Record(string pCall)
		{
			Calls.Add(pCall);
			Debug.Log("[AndroidJava] " + pCall);
		}

		private static string Join(object[] pArgs)
		{
			if (pArgs == null)
			{
				return string.Empty;
			}
			string[] tParts = new string[pArgs.Length];
			for (int i = 0; i < pArgs.Length; i++)
			{
				tParts[i] = pArgs[i] == null ? "null" : pArgs[i].ToString();
			}
			return string.Join(",", tParts);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className, true)
		{
		}
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}

		/// <summary>The Java side calls a method of the interface: the proxy's public method of that name runs.</summary>
		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			GetType().GetMethod(methodName).Invoke(this, args);
			return null;
		}
	}
}
