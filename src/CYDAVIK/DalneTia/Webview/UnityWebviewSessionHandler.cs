/*
 * Copies the session's plog and ulog cookies from UserDataManager into the persistent webview, and
 * announces when the webview session is ready. Login-success and validated-session commands start
 * one validation per cycle, guarded by validationStarted. Restore, validate, login-call and logout
 * commands reset that guard, and the last two also wipe the webview's cookies and cache.
 * Validation waits for the webview to finish initializing, writes the cookies, then sends
 * UnityWebviewValidatedSC. User-data and server-change commands rewrite the cookies only when
 * names or values differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.AppSession.V1;
using System.Linq;
using CYDAVIK.Adjust.V1;
using CYDAVIK.DalneTia.Facebook;
using Newtonsoft.Json;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Webview
{
	public class UnityWebviewSessionHandler : MonoBehaviour,
	ISynapseListener<LoginSuccessSC>,
	ISynapseListener<ValidateSC>,
	ISynapseListener<RestoreSessionSC>,
	ISynapseListener<LogoutSC>,
	ISynapseListener<CallLoginSC>,
	ISynapseListener<UserDataUpdatedSC>,
	ISynapseListener<ValidatedSessionSC>, ISynapseListener<ChangeServerSC>
	{
		private const string PLOG_NAME = "plog";
		private const string ULOG_NAME = "ulog";

		public static UnityWebviewSessionHandler instance;

		private UserDataModel loginPayload;
		public const bool m_cookiesSet = false;

		private Cookie m_Plog;
		private Cookie m_Ulog;
		private bool hasUlogValue;

		private List<Cookie> m_currentCookies;

		private bool validationStarted;

		private GameObject sessionHandlerGameObject;

		void Awake()
		{
			// Only one handler is kept. A second one destroys its own component, not its
			// GameObject, and the first stays as instance.
			if (instance != null && instance != this)
			{
				Debug.LogWarning("UnityWebviewSessionHandler already exists on game-object " + instance.gameObject.name + ". Deleting redundant UnityWebviewSessionHandler on game-object " + gameObject.name);
				Destroy(this);
				return;
			}
			Debug.Log("UnityWebviewSessionHandler: Instanced. Instance-ID: " + GetInstanceID());

			instance = this;
		}

		public void HandleSC(RestoreSessionSC command)
		{
			ResetValidationFlag(false);
		}

		public void HandleSC(ValidateSC command)
		{
			ResetValidationFlag(false);
		}

		public void HandleSC(CallLoginSC command)
		{
			ResetValidationFlag(true);
		}

		public void HandleSC(LogoutSC command)
		{
			ResetValidationFlag(true);
		}

		void ResetValidationFlag(bool clearCurrentCookiesInWebview)
		{
			validationStarted = false;
			if (clearCurrentCookiesInWebview)
			{
				UnityWebviewController.instance.m_Webview.CleanCookie();
				UnityWebviewController.instance.m_Webview.CleanCache();
			}
		}

		public void HandleSC(LoginSuccessSC command)
		{
			// Once a validation has started, later login or validated-session commands are ignored
			// until a ResetValidationFlag call clears the flag.
			if (validationStarted)
				return;

			validationStarted = true;
			Debug.Log("UnityWebviewSessionHandler: Received LoginSuccessSC command. Handling it...");

			StartCoroutine(HandleUserDataUpdate(command.LoginResponse));
		}

		public void HandleSC(ValidatedSessionSC command)
		{
			if (validationStarted)
				return;

			validationStarted = true;
			Debug.Log("UnityWebviewSessionHandler: Received ValidatedSessionSC command. Handling it...");

			StartCoroutine(HandleUserDataUpdate(command.userDataPayload));
		}

		public void HandleSC(UserDataUpdatedSC command)
		{
			// Skips the webview write when the stored list matches the manager's list by name and
			// value. A null list on either side counts as changed.
			if (CompareCookies(m_currentCookies, UserDataManager.instance.GetCookiesList()))
				return;


			SetCookies();
		}

		public void HandleSC(ChangeServerSC command)
		{
			if (CompareCookies(m_currentCookies, UserDataManager.instance.GetCookiesList()))
				return;


			SetCookies();
		}

		private void SetCookies()
		{
			hasUlogValue = false;

			m_currentCookies = UserDataManager.instance.GetCookiesList();

			if (m_currentCookies == null)
			{
				Debug.LogWarning("UnityWebviewSessionHandler: No cookies found in UserDataManager instance.");
				return;
			}

			// m_Plog is not reset before the loop, so a list without plog leaves the previous plog
			// in use.
			foreach (var cookie in m_currentCookies)
			{
				if (cookie.m_name.Equals(PLOG_NAME))
				{
					m_Plog = new Cookie(cookie);
				}
				else if (cookie.m_name.Equals(ULOG_NAME))
				{
					hasUlogValue = true;
					m_Ulog = new Cookie(cookie);
				}
			}

			// Without a ulog entry, ulog takes plog's value. This needs a plog to have been found,
			// on this call or an earlier one, because cloning from null throws.
			if (!hasUlogValue)
			{
				Debug.LogWarning("UnityWebviewSessionHandler: Didn't receive ulog from API. Setting plog as the value of ulog.");
				m_Ulog = new Cookie(m_Plog, ULOG_NAME);
			}

			Debug.Log("UnityWebviewSessionHandler: Setting cookies.");
			// Only the name and value of each cookie reach the webview. Expiry, path and the
			// secure flag are not passed.
			UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain, m_Plog.m_name, m_Plog.m_value, UnityWebviewController.m_primaryDomain);
			UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain, m_Ulog.m_name, m_Ulog.m_value, UnityWebviewController.m_primaryDomain);
		}

		IEnumerator HandleUserDataUpdate(UserDataModel inUserDataPayload)
		{
			// Polls once per frame, so cookies are set only after the persistent webview reports
			// it is initialized.
			while (!UnityWebviewController.instance.m_persistentInitialized)
			{
				Debug.LogWarning("UnityWebviewSessionHandler: Waiting while persistent webview is still initializing. Please wait...");
				yield return null;
			}

			Debug.Log("UnityWebviewSessionHandler: Initialization.");

			loginPayload = inUserDataPayload;

			SetCookies();

			Debug.Log("UnityWebviewSessionHandler: Sending a WebviewValidatedSC");
			Transmitter.instance.Send(new UnityWebviewValidatedSC(loginPayload));
		}

		public void DebugClearCookies()
		{
			UnityWebviewController.instance.m_Webview.CleanCookie();
		}

		public void DebugClearCache()
		{
			UnityWebviewController.instance.m_Webview.CleanCache();
		}

		/// <summary>
		/// Returns true only when both lists exist, have equal counts, and each old cookie has a
		/// same-named new cookie with an equal value. When names repeat, the first match is used.
		/// For example, [plog=a, ulog=b] against [plog=a, ulog=c] gives false.
		/// </summary>
		private bool CompareCookies(List<Cookie> old_cookies, List<Cookie> new_cookies)
		{
			if (old_cookies == null || new_cookies == null) return false;
			if (old_cookies.Count != new_cookies.Count) return false;

			foreach (Cookie cookie in old_cookies)
			{
				var new_cookie = new_cookies.FirstOrDefault(c => c.m_name == cookie.m_name);
				if (new_cookie == null) return false;
				if (cookie.m_value != new_cookie.m_value) return false;
			}

			return true;

		}
	}
}
