// Stand-in for Prime31's Etcetera plug-in for Android (namespace Prime31): native alerts, toasts, web
// views, the mail composer, text-to-speech and the photo album. Nothing native is behind it: each call is
// recorded in a stand-in-only list, an alert stays open until the host presses one of its buttons
// (PressAlertButton) or cancels it, and the album chooser waits for the host to pick or cancel.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public enum AlertDialogTheme
		{
			Light,
			Dark
		}

		/// <summary>A native alert as the stand-in keeps it (stand-in only).</summary>
		public class Alert
		{
			public string Title;
			public string Message;
			/// <summary>The button texts: positive first, then the negative one if any.</summary>
			public string[] Buttons;
		}

		/// <summary>A mail the composer was opened with (stand-in only).</summary>
		public class Email
		{
			public string ToAddress;
			public string Subject;
			public string Body;
			public bool IsHTML;
			public string AttachmentFilePath;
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
		/// <summary>Every toast text, in order.</summary>
		public static readonly List<string> Toasts = new List<string>();
		/// <summary>Every URL opened in a web view, in order.</summary>
		public static readonly List<string> WebViews = new List<string>();
		/// <summary>Every mail the composer was opened with, in order.</summary>
		public static readonly List<Email> Emails = new List<Email>();
		/// <summary>Every image saved to the gallery, as (file path, title), in order.</summary>
		public static readonly List<KeyValuePair<string, string>> SavedImages = new List<KeyValuePair<string, string>>();
		/// <summary>The picture name of every album chooser opened, in order.</summary>
		public static readonly List<string> AlbumPrompts = new List<string>();
		/// <summary>Whether the album chooser is open, waiting for ChooseAlbumPicture or CancelAlbumChooser.</summary>
		public static bool AlbumChooserOpen;
		/// <summary>Whether initTTS was called.</summary>
		public static bool TtsInitialised;
		/// <summary>The theme set by setAlertDialogTheme.</summary>
		public static AlertDialogTheme AlertTheme = AlertDialogTheme.Light;

		public static void initTTS()
		{
			TtsInitialised = true;
		}

		public static void setAlertDialogTheme(AlertDialogTheme pTheme)
		{
			AlertTheme = pTheme;
		}

		public static void showAlert(string pTitle, string pMessage, string pPositiveButton)
		{
			Open(new Alert { Title = pTitle, Message = pMessage, Buttons = new string[] { pPositiveButton } });
		}

		public static void showAlert(string pTitle, string pMessage, string pPositiveButton, string pNegativeButton)
		{
			Open(new Alert { Title = pTitle, Message = pMessage, Buttons = new string[] { pPositiveButton, pNegativeButton } });
		}

		private static void Open(Alert pAlert)
		{
			Debug.Log("EtceteraAndroid: alert \"" + pAlert.Title + "\": " + pAlert.Message + " [" + string.Join(" | ", pAlert.Buttons) + "]");
			Alerts.Add(pAlert);
			OpenAlert = pAlert;
		}

		public static void showToast(string pText, bool pUseShortDuration)
		{
			Debug.Log("EtceteraAndroid: toast " + pText);
			Toasts.Add(pText);
		}

		public static void showWebView(string pUrl)
		{
			Debug.Log("EtceteraAndroid: web view " + pUrl);
			WebViews.Add(pUrl);
		}

		public static void showEmailComposer(string pToAddress, string pSubject, string pBody, bool pIsHTML, string pAttachmentFilePath)
		{
			Debug.Log("EtceteraAndroid: mail to " + pToAddress + ": " + pSubject);
			Emails.Add(new Email { ToAddress = pToAddress, Subject = pSubject, Body = pBody, IsHTML = pIsHTML, AttachmentFilePath = pAttachmentFilePath });
		}

		/// <summary>Saves the image to the gallery: true when the file exists (it is recorded then).</summary>
		public static bool saveImageToGallery(string pPathToPhoto, string pTitle)
		{
			if (string.IsNullOrEmpty(pPathToPhoto) || !File.Exists(pPathToPhoto))
			{
				return false;
			}
			SavedImages.Add(new KeyValuePair<string, string>(pPathToPhoto, pTitle));
			return true;
		}

		/// <summary>Opens the album chooser; the host answers with ChooseAlbumPicture or CancelAlbumChooser.</summary>
		public static void promptForPictureFromAlbum(string pName)
		{
			AlbumPrompts.Add(pName);
			AlbumChooserOpen = true;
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

		/// <summary>
		/// Stand-in only: the host cancels the open alert (back key): it closes and alertCancelledEvent is
		/// raised. False when no alert is open.
		/// </summary>
		public static bool CancelAlert()
		{
			if (OpenAlert == null)
			{
				return false;
			}
			OpenAlert = null;
			EtceteraAndroidManager.RaiseAlertCancelled();
			return true;
		}

		/// <summary>
		/// Stand-in only: the host picks a picture in the open album chooser; albumChooserSucceededEvent is
		/// raised with its path. False when no chooser is open.
		/// </summary>
		public static bool ChooseAlbumPicture(string pImagePath)
		{
			if (!AlbumChooserOpen)
			{
				return false;
			}
			AlbumChooserOpen = false;
			EtceteraAndroidManager.RaiseAlbumChooserSucceeded(pImagePath);
			return true;
		}

		/// <summary>
		/// Stand-in only: the host cancels the open album chooser; albumChooserCancelledEvent is raised.
		/// False when no chooser is open.
		/// </summary>
		public static bool CancelAlbumChooser()
		{
			if (!AlbumChooserOpen)
			{
				return false;
			}
			AlbumChooserOpen = false;
			EtceteraAndroidManager.RaiseAlbumChooserCancelled();
			return true;
		}

		/// <summary>Stand-in only: clears every record and the manager's event subscribers (a fresh app start). Player.Reset calls it too.</summary>
		public static void Reset()
		{
			Alerts.Clear();
			OpenAlert = null;
			Toasts.Clear();
			WebViews.Clear();
			Emails.Clear();
			SavedImages.Clear();
			AlbumPrompts.Clear();
			AlbumChooserOpen = false;
			TtsInitialised = false;
			AlertTheme = AlertDialogTheme.Light;
			EtceteraAndroidManager.ClearEvents();
		}
	}
}
