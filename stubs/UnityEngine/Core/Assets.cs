// Stand-in for the Unity engine's ScriptableObject and TextAsset (UnityEngine): data assets.
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject tInstance = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(tInstance, "Awake");
			Messages.Call(tInstance, "OnEnable");
			return tInstance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] mBytes;

		// Stand-in only: a text asset holding the text (UTF-8).
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? string.Empty)) { }

		internal TextAsset(byte[] pBytes) { mBytes = pBytes ?? new byte[0]; }

		public string text
		{
			get
			{
				int tStart = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, tStart, mBytes.Length - tStart);
			}
		}

		public override string ToString() { return text; }
	}
}
