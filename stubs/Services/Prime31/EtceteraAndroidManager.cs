// Stand-in for Prime31's Etcetera event manager for Android (namespace Prime31): the static events that
// carry the native side's answers. The stand-in's EtceteraAndroid raises them when the host answers an
// alert or the album chooser.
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

		internal static void RaiseAlertCancelled()
		{
			if (alertCancelledEvent != null) alertCancelledEvent();
		}

		internal static void RaiseAlbumChooserSucceeded(string pImagePath)
		{
			if (albumChooserSucceededEvent != null) albumChooserSucceededEvent(pImagePath);
		}

		internal static void RaiseAlbumChooserCancelled()
		{
			if (albumChooserCancelledEvent != null) albumChooserCancelledEvent();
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
