/*
 * Base for data-driven UI widgets: Start calls the overridable Init, OnDestroy calls Clean, and
 * subclasses supply how the press state and depth are shown. Press events go to a handler if one
 * is set; otherwise the widget updates its own Pressed.
 */
using UnityEngine;
using System;

namespace RenreRia.GlobalCommon
{
	[Serializable]
	public abstract class TallenorUIWidgetData
	{
		public abstract bool HasContent { get; }
	}

	[ExecuteInEditMode]
	public abstract class TallenorUIWidget<T> : MonoBehaviour where T : TallenorUIWidgetData
	{
		public bool pixelSnap = true;
		public System.Action<TallenorUIWidget<T>> onWidgetClicked;
		public System.Action<TallenorUIWidget<T>, bool> onWidgetPressed;
		public T contentData;

		public abstract bool Pressed
		{
			get;
			set;
		}

		public abstract int Depth
		{
			get;
			set;
		}

		private void Start()
		{
			this.Init();
		}

		private void OnDestroy()
		{
			this.Clean();
		}

		protected virtual void OnClick()
		{
			if(onWidgetClicked != null) {
				onWidgetClicked(this);
			}
		}

		protected virtual void OnPress(bool isDown)
		{
			if(onWidgetPressed != null) {
				onWidgetPressed(this, isDown);
			} else if(onWidgetClicked == null) {
				this.Pressed = isDown;
			}
		}

		protected virtual void Init()
		{
		}

		protected virtual void Clean()
		{
		}
	}
}
