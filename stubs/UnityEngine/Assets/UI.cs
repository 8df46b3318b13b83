// Stand-in for the Unity engine's uGUI (UnityEngine.UI: Selectable, Button, CanvasScaler, RawImage).
// Nothing is drawn or laid out; the components keep what is set on them.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
	}

	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode
		{
			ScaleWithScreenSize = 1,
		}

		public ScaleMode uiScaleMode { get; set; }

		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	[RequireComponent(typeof(RectTransform))]
	public class RawImage : MonoBehaviour
	{
		public Texture texture { get; set; }
	}
}
