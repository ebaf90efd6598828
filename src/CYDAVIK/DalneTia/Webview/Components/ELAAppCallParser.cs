/*
 * Takes messages of the form "unity::call::" followed by URL-escaped JSON, reads the JSON's action
 * field and hands the whole JSON string to one of three handler components on the same GameObject
 * (media, generic or account), or to static Facebook and Adjust loggers. Awake has to run before
 * anything else: it claims the static singleton and finds or adds the three handlers, which other
 * code then reaches through Instance. A second parser destroys itself, so the first one's handlers
 * stay in use. Three overrides forward direct calls to the generic or account handler and log an
 * error when that handler is missing.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.Core.Synapse.V1;
using AppsFlyerSDK;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class ELAAppCallParser : AppCallParser
	{
		/// <summary>
		/// Set by the first parser whose Awake runs, so Instance returns null until then.
		/// </summary>
		private static ELAAppCallParser m_instance;

		public static ELAAppCallParser Instance
		{
			get
			{
				return m_instance;
			}
		}

		public UnityWebviewAppCallsMedia mediaAppCalls { get; private set; }
		public UnityWebviewAppCallsGeneric genericAppCalls { get; private set; }
		public UnityWebviewAppCallsAccount accountAppCalls { get; private set; }

		void Awake()
		{
			if(m_instance != null)
			{
				Debug.LogError("ELAAppcallParser: Instance already exists. Deleting redundant controller.");
				// Destroy(this) removes only this component, not the GameObject; the early return
				// keeps the existing singleton and its handlers untouched.
				Destroy(this);
				return;
			}

			Debug.Log("ELAAppcallParser: Instanced");

			m_instance = this;

			// Existing components are reused before one is added, so handlers placed on the object
			// in the scene keep their settings and no duplicate is created.
			mediaAppCalls = gameObject.GetComponent<UnityWebviewAppCallsMedia>();
			if(mediaAppCalls == null)
			{
				mediaAppCalls = gameObject.AddComponent<UnityWebviewAppCallsMedia>();
			}

			genericAppCalls = gameObject.GetComponent<UnityWebviewAppCallsGeneric>();
			if(genericAppCalls == null)
			{
				genericAppCalls = gameObject.AddComponent<UnityWebviewAppCallsGeneric>();
			}

			accountAppCalls = gameObject.GetComponent<UnityWebviewAppCallsAccount>();
			if(accountAppCalls == null)
			{
				accountAppCalls = gameObject.AddComponent<UnityWebviewAppCallsAccount>();
			}
		}

		public override void IdentifyUnityCall(string rawMessage)
		{
			// The first 13 characters are dropped without checking they really are the prefix; a
			// message shorter than the prefix throws ArgumentOutOfRangeException.
			string tJsonObjectStr = rawMessage.Substring("unity::call::".Length);
			// For example "%7B%22action%22%3A%22play%22%7D" becomes {"action":"play"}; this full
			// JSON string, not just the action, is what each handler receives and parses itself.
			tJsonObjectStr = WWW.UnEscapeURL(tJsonObjectStr);
			// JSON that deserializes to null, such as "null", makes the .action access throw
			// before any routing happens.
			string action = JsonConvert.DeserializeObject<SiteToUnityCall>(tJsonObjectStr).action;
			// For login only the action name is logged below; the JSON payload is kept out of the
			// log.
			if(action != "login")
			{
				Debug.Log("AppCallParser: Unity-call JSONobject: "+ tJsonObjectStr);
			}
			Debug.Log("AppCallParser: Unity-call action identified: " + action);

			switch(action)
			{
				case "addSound":
					// The bool test is UnityEngine.Object's conversion, false for a null or
					// destroyed component, so each case silently does nothing when its handler is
					// gone.
					if(mediaAppCalls)
					{
						mediaAppCalls.AddAudio(tJsonObjectStr);
					}
					break;
				case "play":
					if(mediaAppCalls)
					{
						mediaAppCalls.PlayAudio(tJsonObjectStr);
					}
					break;
				case "stop":
					if(mediaAppCalls)
					{
						mediaAppCalls.StopAudio(tJsonObjectStr);
					}
					break;
				case "pause":
					if(mediaAppCalls)
					{
						mediaAppCalls.PauseAudio(tJsonObjectStr);
					}
					break;
				case "getPlayerProperties":
					if(mediaAppCalls)
					{
						mediaAppCalls.GetAudioProperties(tJsonObjectStr);
					}
					break;
				case "setPlayerProperties":
					if(mediaAppCalls)
					{
						// setPlayerProperties is routed to SetAudioPosition.
						mediaAppCalls.SetAudioPosition(tJsonObjectStr);
					}
					break;
				case "goBack":
					if(genericAppCalls)
					{
						genericAppCalls.Back();
					}
					break;
				case "refreshUserInfo":
					if(accountAppCalls)
					{
						accountAppCalls.RefreshUserInfo();
					}
					break;
				case "printFileFromURL":
					Debug.Log("case: printImageFromURL");
					if(genericAppCalls)
					{
						genericAppCalls.PrintImageFromURL(tJsonObjectStr);
					}
					break;
				case "inAppPurchase":
					if(accountAppCalls)
					{
						accountAppCalls.InAppPurchase(tJsonObjectStr);
					}
					break;
				case "restoreTransactions":
					// Unity overloads != for components, so this check treats a destroyed handler
					// as null, just like the bool tests in the other cases.
					if(accountAppCalls != null)
					{
						accountAppCalls.RestoreTransactions(tJsonObjectStr);
					}
					break;
				case "clearCache":
					if(genericAppCalls)
					{
						genericAppCalls.ClearCache();
					}
					break;
				// Accepted and ignored, so it is not reported as an unknown action by the default
				// case.
				case "flushCollection":
					break;
				case "login":
					if(accountAppCalls)
					{
						accountAppCalls.SubscriptionLogin(tJsonObjectStr);
					}
					break;
				case "goLogin":
					if(genericAppCalls)
					{
						genericAppCalls.GoLogin();
					}
					break;
				case "displayAgeGateWithNavTo":
					if(genericAppCalls)
					{
						genericAppCalls.DisplayAgeGateWithNavTo(tJsonObjectStr);
					}
					break;
				case "logout":
					if(accountAppCalls)
					{
						accountAppCalls.Logout();
					}
					break;
				case "validateLogin":
					if(accountAppCalls)
					{
						accountAppCalls.ValidateLogin(tJsonObjectStr);
					}
					break;
				case "goTo":
					if(accountAppCalls)
					{
						accountAppCalls.GoTo(tJsonObjectStr);
					}
					break;
				case "openUrlInBrowser":
					if(genericAppCalls)
					{
						genericAppCalls.OpenUrlInBrowser(tJsonObjectStr);
					}
					break;
				case "openUrlInApp":
					if(genericAppCalls)
					{
						genericAppCalls.OpenUrlInApp(tJsonObjectStr);
					}
					break;
				case "refreshWebView":
					if(genericAppCalls)
					{
						genericAppCalls.RefreshWebview();
					}
					break;
				case "showVideo":
					if(mediaAppCalls)
					{
						// The returned enumerator runs as a coroutine on this parser, so it stops
						// if this component is destroyed or its GameObject is deactivated;
						// addVideo below takes the same path.
						StartCoroutine(mediaAppCalls.PlayVideoWeb(tJsonObjectStr));
					}
					break;
				case "addVideo":
					if(mediaAppCalls)
					{
						StartCoroutine(mediaAppCalls.PlayVideoWeb(tJsonObjectStr));
					}
					break;
				case "showVideoActivity":
					if(mediaAppCalls)
					{
						StartCoroutine(mediaAppCalls.PlayVideoActivity(tJsonObjectStr));
					}
					break;
				case "changeUser":
					if(accountAppCalls)
					{
						accountAppCalls.ChangeUser(tJsonObjectStr);
					}
					break;
				case "openPopup":
					if(accountAppCalls)
					{
						// openPopup is routed to LibraryLogin.
						accountAppCalls.LibraryLogin(tJsonObjectStr);
					}
					break;
				case "openTimerPopup":
					if(accountAppCalls)
					{
						accountAppCalls.OpenTimerPopup(tJsonObjectStr);
					}
					break;
				case "showSpinner":
					if(genericAppCalls)
					{
						genericAppCalls.ShowSpinner();
					}
					break;
				case "hideSpinner":
					if(genericAppCalls)
					{
						genericAppCalls.HideSpinner();
					}
					break;
				case "setUserTickets":
					if(accountAppCalls)
					{
						accountAppCalls.SetUserTickets(tJsonObjectStr);
					}
					break;
				// Both spellings, with and without the trailing colon, log through FacebookManager
				// and need no handler component.
				case "facebookLogEvent:":
					FacebookManager.LogEvent(tJsonObjectStr);
					break;
				case "facebookLogEvent":
					FacebookManager.LogEvent(tJsonObjectStr);
					break;
				case "logAdjustEvent":
					Adjust.V1.AdjustController.LogAdjustEvent(tJsonObjectStr);
					break;
				case "trackAppsFlyerEventWithParameters":
					if(genericAppCalls)
					{
						genericAppCalls.AppsFlyerEvent(tJsonObjectStr);
					}
					break;
				case "setAppsFlyerCustomerID":
					if(genericAppCalls)
					{
						genericAppCalls.AppsFlyerCustomerID(tJsonObjectStr);
					}
					break;
				case "setAppsFlyerCurrencyCode":
					if(genericAppCalls)
					{
						genericAppCalls.AppsFlyerCurrencyCode(tJsonObjectStr);
					}
					break;
				case "saveFileFromURL": 
					if(genericAppCalls)
					{
						genericAppCalls.SaveToDevice(tJsonObjectStr);
					}
					break;
				case "showKeyboard":
					if(genericAppCalls)
					{
						// The keyboard actions carry no payload; the bool alone picks show or
						// hide.
						genericAppCalls.ShowHideKeyboard(true);
					}
					break;
				case "hideKeyboard":
					if(genericAppCalls)
					{
						genericAppCalls.ShowHideKeyboard(false);
					}
					break;
				case "startRecording":
					if(mediaAppCalls)
					{
						mediaAppCalls.StartRecording(tJsonObjectStr);
					}
					break;
				case "stopRecording":
					if(mediaAppCalls)
					{
						mediaAppCalls.StopRecording(tJsonObjectStr);
					}
					break;
				case "saveRecording":
					if(mediaAppCalls)
					{
						mediaAppCalls.SaveRecording();
					}
					break;
				case "playRecord":
					if(mediaAppCalls)
					{
						mediaAppCalls.playRecording();
					}
					break;
				case "checkForRecord":
					if(mediaAppCalls)
					{
						mediaAppCalls.CheckRecording(tJsonObjectStr);
					}
					break;
				case "stopRecordingAndPlayback":
					if(mediaAppCalls)
					{
						mediaAppCalls.StopRecordingAndPlayback();
					}
					break;
				default:
					// Unknown actions are only logged; nothing else happens.
					Debug.LogError("No Action for " + action);
					break;
			}
		}

		public override void AppsFlyerCustomerIDAsString(string customerID)
		{
			// Unlike the switch, these forwarding methods log an error when the handler is missing
			// instead of skipping silently.
			if(genericAppCalls != null)
			{
				genericAppCalls.AppsFlyerCustomerIDAsString(customerID);
			}
			else
			{
				Debug.LogError("ELAAppCallParser: Generic App-calls handler not found.");
			}
		}

		public override void AppsFlyerEventAsString(string eventName)
		{
			if(genericAppCalls != null)
			{
				genericAppCalls.AppsFlyerEventAsString(eventName);
			}
			else
			{
				Debug.LogError("ELAAppCallParser: Generic App-calls handler not found.");
			}
		}

		public override void CallLogin(string inEmail, string inPassword)
		{
			if(accountAppCalls != null)
			{
				// Email and password are passed through unchanged.
				accountAppCalls.CallLogin(inEmail, inPassword);
			}
			else
			{
				Debug.LogError("ELAAppCallParser: Account App-calls handler not found.");
			}
		}

	}

}
