// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): GUI, GUISkin, GUIStyle,
// TextAnchor. Nothing is drawn: the calls keep GUI.color and the skin, a button is never clicked
// and a slider keeps its value.
namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleCenter = 4,
	}

	public sealed class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if (other != null)
			{
				alignment = other.alignment;
				fontSize = other.fontSize;
			}
		}

		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		private static GUISkin sSkin;

		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static GUISkin skin
		{
			get {
				if (sSkin == null)
				{
					sSkin = new GUISkin();
				}
				return sSkin;
			}
			set { sSkin = value; }
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}
}
