// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): GUI, GUISkin, GUIStyle,
// TextAnchor. Nothing is drawn: the calls keep GUI.color and the skin; buttons and sliders answer the
// stand-in mouse (GUI rects count y from the top of the screen, the mouse from the bottom).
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

		// True on the pass where the mouse is released inside the rect after being pressed there.
		public static bool Button(Rect position, string text)
		{
			return Input.MouseReleased && position.Contains(GuiPoint(Input.mousePosition)) && position.Contains(GuiPoint(Input.MouseDownPosition));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		// Follows the mouse held inside the rect: the value by its x across the rect.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Vector2 tPoint = GuiPoint(Input.mousePosition);
			if (!Input.GetMouseButton(0) || !position.Contains(tPoint))
			{
				return value;
			}
			return Mathf.Lerp(leftValue, rightValue, (tPoint.x - position.x) / position.width);
		}

		private static Vector2 GuiPoint(Vector3 pMouse)
		{
			return new Vector2(pMouse.x, Screen.height - pMouse.y);
		}
	}
}
