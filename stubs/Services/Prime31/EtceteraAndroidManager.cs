// Stand-in for Prime31's Etcetera event manager for Android (namespace Prime31): the static events that
// carry the native side's answers. The stand-in's EtceteraAndroid raises alertButtonClickedEvent when the
// host presses an alert's button; the others are never raised.
using System;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroidManager : MonoBehaviour
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;
		public static event Action<string> albumChooserSucceededEvent;
		public static event Action albumChooserCancelledEvent;

		internal static void RaiseAlertButtonClicked(string pText)
		{
			if (alertButtonClickedEvent != null) alertButtonClickedEvent(pText);
		}

		internal static void ClearEvents()
		{
			alertButtonClickedEvent = null;
			alertCancelledEvent = null;
			albumChooserSucceededEvent = null;
			albumChooserCancelledEvent = null;
		}
	}
}
