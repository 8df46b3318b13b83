// Stand-in for the Unity engine's UI Canvas (UnityEngine.Canvas, RenderMode): keeps its settings;
// nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
	}
}
