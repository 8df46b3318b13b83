// Stand-in for the Unity engine's UI Canvas (UnityEngine.Canvas, RenderMode): keeps its settings;
// nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public int sortingOrder { get; set; }
	}
}
