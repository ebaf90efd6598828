/*
 * The app's bridge to the phone's own services: printing an image, saving an image to the
 * device's photo store, and the microphone permission. This platform has no printer or photo
 * store, so those calls are logged and do nothing (the last image sent to the printer is kept);
 * the recording permission is the one the user gave to the engine's authorization request.
 */
using UnityEngine;

namespace CYDAVIK.UI.V1
{
	public class MobilePluginControl
	{
		private static MobilePluginControl m_instance;

		public static MobilePluginControl instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new MobilePluginControl();
				}
				return m_instance;
			}
		}

		/// <summary>Prints an image given as base64 text.</summary>
		public void SendToPrinter(string base64Image)
		{
			Debug.Log("MobilePluginControl: no printer on this platform; image not printed.");
		}

		/// <summary>Prints the image found at the given URL.</summary>
		public void SendToPrinter_URL(string url)
		{
			Debug.Log("MobilePluginControl: no printer on this platform; image not printed: " + url);
		}

		/// <summary>The last encoded image handed to the printer.</summary>
		public byte[] lastPrinted { get; private set; }

		/// <summary>Prints an encoded image.</summary>
		public void SendToPrinter_Bytes(byte[] imageData)
		{
			lastPrinted = imageData;
			Debug.Log("MobilePluginControl: no printer on this platform; image not printed (" + (imageData == null ? 0 : imageData.Length) + " bytes).");
		}

		/// <summary>Saves an image (a URL or base64 text) to the device's picture store.</summary>
		public void SaveImageToLocalDrive(string image, string fileName)
		{
			Debug.Log("MobilePluginControl: no picture store on this platform; image not saved: " + fileName);
		}

		/// <summary>Whether the user allowed the app to record from the microphone.</summary>
		public bool HasRecordingPermission()
		{
			return Application.HasUserAuthorization(UserAuthorization.Microphone);
		}
	}
}
