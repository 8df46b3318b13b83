// Stand-in for Prime31's Etcetera plug-in for Android (namespace Prime31): native alerts, toasts, web
// views, the mail composer, text-to-speech and the photo album. Nothing native is behind it: alerts and
// web views are recorded in stand-in-only lists, an alert stays open until the host presses one of its
// buttons (PressAlertButton), and the album chooser opens but is never answered.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public enum AlertDialogTheme
		{
			Dark
		}

		/// <summary>A native alert as the stand-in keeps it (stand-in only).</summary>
		public class Alert
		{
			public string Message;
			/// <summary>The button texts: positive first, then the negative one if any.</summary>
			public string[] Buttons;
		}

		static EtceteraAndroid()
		{
			// The engine stand-in's Player.Reset is a fresh app start.
			Player.Resetting += Reset;
		}

		// ---- stand-in only: what was asked of the device ----
		/// <summary>Every alert shown, in order.</summary>
		public static readonly List<Alert> Alerts = new List<Alert>();
		/// <summary>The alert on screen now, null when none is.</summary>
		public static Alert OpenAlert;
		/// <summary>Every URL opened in a web view, in order.</summary>
		public static readonly List<string> WebViews = new List<string>();

		public static void initTTS()
		{
			Debug.Log("EtceteraAndroid: initTTS");
		}

		public static void setAlertDialogTheme(AlertDialogTheme pTheme)
		{
		}

		public static void showAlert(string pTitle, string pMessage, string pPositiveButton)
		{
			Open(pTitle, pMessage, new string[] { pPositiveButton });
		}

		public static void showAlert(string pTitle, string pMessage, string pPositiveButton, string pNegativeButton)
		{
			Open(pTitle, pMessage, new string[] { pPositiveButton, pNegativeButton });
		}

		private static void Open(string pTitle, string pMessage, string[] pButtons)
		{
			Debug.Log("EtceteraAndroid: alert \"" + pTitle + "\": " + pMessage + " [" + string.Join(" | ", pButtons) + "]");
			OpenAlert = new Alert { Message = pMessage, Buttons = pButtons };
			Alerts.Add(OpenAlert);
		}

		public static void showToast(string pText, bool pUseShortDuration)
		{
			Debug.Log("EtceteraAndroid: toast " + pText);
		}

		public static void showWebView(string pUrl)
		{
			Debug.Log("EtceteraAndroid: web view " + pUrl);
			WebViews.Add(pUrl);
		}

		public static void showEmailComposer(string pToAddress, string pSubject, string pBody, bool pIsHTML, string pAttachmentFilePath)
		{
			Debug.Log("EtceteraAndroid: mail to " + pToAddress + ": " + pSubject);
		}

		/// <summary>Saves the image to the gallery: true when the file exists.</summary>
		public static bool saveImageToGallery(string pPathToPhoto, string pTitle)
		{
			return !string.IsNullOrEmpty(pPathToPhoto) && File.Exists(pPathToPhoto);
		}

		/// <summary>Opens the album chooser, which nobody answers on this stand-in device.</summary>
		public static void promptForPictureFromAlbum(string pName)
		{
		}

		/// <summary>
		/// Stand-in only: the host presses the button with this text on the open alert. The alert closes
		/// and alertButtonClickedEvent is raised with the text. False (and nothing happens) when no alert
		/// is open or it has no such button.
		/// </summary>
		public static bool PressAlertButton(string pText)
		{
			if (OpenAlert == null || System.Array.IndexOf(OpenAlert.Buttons, pText) < 0)
			{
				return false;
			}
			OpenAlert = null;
			EtceteraAndroidManager.RaiseAlertButtonClicked(pText);
			return true;
		}

		/// <summary>Stand-in only: clears every record and the manager's event subscribers (a fresh app start). Player.Reset calls it too.</summary>
		public static void Reset()
		{
			Alerts.Clear();
			OpenAlert = null;
			WebViews.Clear();
			EtceteraAndroidManager.ClearEvents();
		}
	}
}
