// Stand-in for the Unity engine's uGUI (UnityEngine.UI: Selectable, Button, CanvasScaler, RawImage)
// and UnityEvent (UnityEngine.Events). Nothing is drawn or laid out; the components keep what is
// set on them, and the host presses a Button with the stand-in-only Press().
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> mListeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			mListeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			mListeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			mListeners.Clear();
		}

		public void Invoke()
		{
			foreach (UnityAction tListener in mListeners.ToArray())
			{
				tListener();
			}
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Selectable : MonoBehaviour
	{
		private bool mInteractable = true;

		public bool interactable
		{
			get { return mInteractable; }
			set { mInteractable = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private Owned<ButtonClickedEvent> mOnClick;

		/// <summary>A copy made by Instantiate starts with no listeners (they are added at run time).</summary>
		public ButtonClickedEvent onClick
		{
			get { return Owned<ButtonClickedEvent>.Get(ref mOnClick, this, () => new ButtonClickedEvent(), p => new ButtonClickedEvent()); }
			set { Owned<ButtonClickedEvent>.Set(ref mOnClick, this, value); }
		}

		/// <summary>Stand-in only: a click, which runs onClick when the button is interactable,
		/// enabled and active. Returns whether it ran.</summary>
		public bool Press()
		{
			if (!interactable || !enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			onClick.Invoke();
			return true;
		}
	}

	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize = 0,
			ScaleWithScreenSize = 1,
			ConstantPhysicalSize = 2,
		}

		public ScaleMode uiScaleMode { get; set; }

		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	[RequireComponent(typeof(RectTransform))]
	public class RawImage : MonoBehaviour
	{
		public Texture texture { get; set; }

		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	}
}
