/*
 * Handles the account-related JSON calls that the webview site sends. Each public entry point
 * deserializes its string into one of the nested SiteToUnityCall payload classes, then sends
 * commands through Transmitter.instance or updates UserDataManager. Login, ValidateLogin,
 * RefreshUserInfo and ChangeUser all end by sending RestoreSessionSC. The class also listens for
 * ValidatedSessionSC, and HandleSC loads the user's go-to scene only when one of two flags allows
 * it. Those flags, m_isLibraryStarted and m_validateLoginAndLoadScene, are the state shared
 * between the request methods and the listener, and HandleSC resets both after it loads a scene.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.AppSession.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.UI.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Webview.Components
{
public class UnityWebviewAppCallsAccount : MonoBehaviour, ISynapseListener<ValidatedSessionSC>  {

	public const string CONTENT_HASH_PLAYER_PREFS 	= "content_hash_player_pref";
	public const string TOKEN_PLAYER_PREFS 			= "token_player_pref";
    /// <summary>
    /// Starts true, so HandleSC ignores validated sessions until OnChangeUser sets it to false.
    /// HandleSC sets it back to true after loading a scene.
    /// </summary>
    private bool m_isLibraryStarted = true;
	private const string CHANGE_USER_ENDPOINT 		= "user_change";

    /// <summary>
    /// Set by SubscriptionLoginCR, and by ValidateLogin when isGoTo is true. It makes the next
    /// HandleSC load the go-to scene even while m_isLibraryStarted is true, and HandleSC clears it.
    /// </summary>
    private bool m_validateLoginAndLoadScene = false;

	// Account JSONs
	#region Classes
	private class updateUserSettings : SiteToUnityCall
	{
		/// <summary>
		/// Each nested class is the shape that one site call's JSON is deserialized into. The empty
		/// ones carry only what SiteToUnityCall defines.
		/// </summary>
		[JsonProperty("userId")]
		public string userId;
		[JsonProperty("property")]
		public int property;
		[JsonProperty("value")]
		public string value;
	}

	private class setUserTickets : SiteToUnityCall
	{
		[JsonProperty("numberOfTickets")]
		public string numberOfTickets;
	}
	
	private class inAppPurchase : SiteToUnityCall
	{
		[JsonProperty("productId")]
		public string productId;
		
		[JsonProperty("userId")]
		public string userId;
	}
	
	private class login : SiteToUnityCall
	{
		[JsonProperty("emailAddress")]
		public string emailAddress;
		[JsonProperty("password")]
		public string password;
	}
    private class logout : SiteToUnityCall
    {

    }
    private class validateLogin : SiteToUnityCall
    {

        /// <summary>
        /// The JSON key "isGoTo" maps to m_isGoto. When it is true, ValidateLogin arms the flag
        /// that lets HandleSC load a scene.
        /// </summary>
        [JsonProperty("isGoTo")]
        public bool m_isGoto;
    }

    private class goTo : SiteToUnityCall
	{
		[JsonProperty("type")]
		public string type;
		[JsonProperty("keepHistory")]
		public bool keepHistory;
	}

	private class changeUser : SiteToUnityCall
	{
		[JsonProperty("newUserId")]
		public string newUserId;
	}

	private class libraryLogin : SiteToUnityCall
	{
		/// <summary>
		/// Both libraryLogin and timerPopup read the JSON key "type" into popupType.
		/// </summary>
		[JsonProperty("type")]
		public string popupType;
	}
	
	private class timerPopup : SiteToUnityCall
	{
		[JsonProperty("type")]
		public string popupType;
		[JsonProperty("popup")]
		public string popupName;
	}

    private class refreshUserInfo : SiteToUnityCall {

    }

    private class forgotPassword : SiteToUnityCall {

    }

    private class finishTransaction : SiteToUnityCall {

    }

    private class becomeAMember : SiteToUnityCall {

    }

    #endregion
    /// <summary>
    /// Pulls the email and password out of the login JSON and passes them to CallLogin.
    /// </summary>
    public void SubscriptionLogin(string jsonUnityCall)
    {
        Debug.Log("UnityWebviewAppCallsAccount: Subscription Login called.");
        UnityWebviewAppCallsAccount.login loginObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.login>(jsonUnityCall);
        CallLogin(loginObject.emailAddress, loginObject.password);
    }

    /// <summary>
    /// If saved session data exists, the credentials are not used and the session is restored
    /// through SubscriptionLoginCR. Otherwise CallLoginSC is sent with the credentials, and its
    /// result is handled outside this class.
    /// </summary>
    public void CallLogin(string inEmail, string inPassword)
    {
        Debug.Log("UnityWebviewAppCallsAccount: CallLogin.");
        if (AppSessionManager.instance.HasSessionDataInPlayerPrefs())
        {
            Debug.Log("UnityWebviewAppCallsAccount: User is already logged in. No need to login again.");
            StartCoroutine(SubscriptionLoginCR());
            return;
        }

        Debug.Log("UnityWebviewAppCallsAccount: Calling Login SC.");
        Transmitter.instance.Send(new CallLoginSC(inEmail, inPassword));
    }

    /// <summary>
    /// Spreads the work over two frames. The scene-load flag is set before RestoreSessionSC is
    /// sent, so HandleSC sees the flag when the ValidatedSessionSC from that restore arrives.
    /// </summary>
    IEnumerator SubscriptionLoginCR()
    {
        yield return null;
        m_validateLoginAndLoadScene = true;
        yield return null;
        Transmitter.instance.Send(new RestoreSessionSC());
    }

    /// <summary>
    /// The webview popup is closed before the switch runs. An unrecognised type therefore closes
    /// the popup and loads nothing.
    /// </summary>
    public void GoTo(string jsonUnityCall)
	{
		UnityWebviewAppCallsAccount.goTo goToObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.goTo>(jsonUnityCall);
		Debug.Log("UnityWebviewAppCallsAccount: GoTo called.");

        UnityWebviewController.instance.CloseWebviewPopup();

		switch(goToObject.type)
		{
			case "goToMembership":
				Transmitter.instance.Send(new LoadSceneSC("ParentMyAccount"));
				break;
			case "goToDashboard":
				Transmitter.instance.Send(new LoadSceneSC("ParentDashHome"));
				break;
			case "goToCustomerSupport":
				Transmitter.instance.Send(new LoadSceneSC("ParentCustomerSupport"));
				break;
		}
	}

    public void ValidateLogin(string jsonUnityCall)
    {
        UnityWebviewAppCallsAccount.validateLogin validateLoginObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.validateLogin>(jsonUnityCall);
        Debug.Log("UnityWebviewAppCallsAccount: Validate Login called.");

        // If the stored go-to already equals the LOCATION_RENEW_SUBSCRIPTION entry of
        // m_locationMap, the method returns without restoring the session or loading any scene.
        if(UserDataManager.instance.GetUserGoToLocation() == WebServices.V1.MWSDataCache.m_locationMap["LOCATION_RENEW_SUBSCRIPTION"])
        {
            Debug.Log("UnityWebviewAppCallsAccount: Current go_to already LOCATION_RENEW_SUBSCRIPTION. Not taking any action.");
            return;
        }



        // With saved session data, the session is restored. The scene-load flag is armed only when
        // isGoTo is true; otherwise, while m_isLibraryStarted is true, HandleSC ignores the
        // result. With no saved data, the LoginPage scene is loaded instead.
        if (AppSessionManager.instance.HasSessionDataInPlayerPrefs())
        {
            if(validateLoginObject.m_isGoto == true)
            {
                m_validateLoginAndLoadScene = true;
            }

            Transmitter.instance.Send(new RestoreSessionSC());
        }
        else
        {
            Debug.LogError("UnityWebviewAppCallsAccount: Parameters were not saved. Do something else here...");
            Transmitter.instance.Send(new LoadSceneSC("LoginPage"));
        }


    }

    /// <summary>
    /// On success, loads the scene named by the payload's go-to value; on failure, it only logs an
    /// error.
    /// </summary>
    void OnValidateComplete(AppSession.V1.SessionValidationResponse response)
    {
        if (response.success)
        {
            Transmitter.instance.Send(new LoadSceneSC(response.userDataPayload.GetGoTo()));
        }
        else
        {
            Debug.LogError("Validation Error");
        }

    }
    public void Logout()
    {
        Transmitter.instance.Send(new LogoutSC());
    }

    /// <summary>
    /// Each nested check leaves the points unchanged on failure: a null payload, an empty string,
    /// and text that is not an int all do nothing. An example is "abc", or "99999999999", which
    /// overflows int. A value of "12" calls SetPoints(12).
    /// </summary>
    public void SetUserTickets(string jsonUnityCall)
	{
		UnityWebviewAppCallsAccount.setUserTickets setUserTicketsObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.setUserTickets>(jsonUnityCall);
		int result;
		if(setUserTicketsObject != null)
			if(!string.IsNullOrEmpty(setUserTicketsObject.numberOfTickets))
				if(int.TryParse(setUserTicketsObject.numberOfTickets, out result))
					UserDataManager.instance.SetPoints(result);
	}

    public void RefreshUserInfo()
    {
        Transmitter.instance.Send(new RestoreSessionSC());
    }

    /// <summary>
    /// The progress indicator is shown before parsing and is not hidden in this method. The userId
    /// is stored on the controller's iap_memberId, and PlayerPrefs are saved before IAPPurchaseSC
    /// is sent with the productId.
    /// </summary>
    public void InAppPurchase (string jsonUnityCall)
	{
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        UnityWebviewAppCallsAccount.inAppPurchase inAppPurchaseObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.inAppPurchase>(jsonUnityCall);
		UnityWebviewController.instance.iap_memberId = inAppPurchaseObject.userId;
		PlayerPrefs.Save();
		Transmitter.instance.Send(new IAPPurchaseSC(inAppPurchaseObject.productId));
	}
	
	/// <summary>
	/// The JSON argument is ignored; it always requests a restore of purchases.
	/// </summary>
	public void RestoreTransactions(string jsonUnityCall)
	{
		Transmitter.instance.Send(new IAPRestorePurchasesSC());
	}

	public void ChangeUser(string jsonUnityCall)
	{
        UnityWebviewAppCallsAccount.changeUser changeUserObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.changeUser>(jsonUnityCall);
		string userId = changeUserObject.newUserId;
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Builds a two-element array string. For a newUserId of 42 it gives ["42",""], where the
		// second element is an empty string.
		parameters.Add("arguments", "[" + '"' + userId + '"' + "," + '"' + '"' + "]");
		WebServices.V1.WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<DalneTia.Models.UserDataPayload.UserDataModel>>(CHANGE_USER_ENDPOINT, parameters, OnChangeUser, null, null);
	}

	/// <summary>
	/// On success, the user data model is replaced and the session restored. Clearing
	/// m_isLibraryStarted lets HandleSC load the new user's go-to scene when the validation
	/// arrives. On failure, it only logs.
	/// </summary>
	void OnChangeUser(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<DalneTia.Models.UserDataPayload.UserDataModel> p_type)
	{
		if(p_type.m_success) 
		{
            UserDataManager.instance.UpdateUserDataModel(p_type.m_payload);
            Transmitter.instance.Send(new RestoreSessionSC());
            m_isLibraryStarted = false;
        }
		else
			Debug.LogError("Change User fail");
    }

    #region GoTO Settings
    /// <summary>
    /// Runs as the OnComplete of the scene load in HandleSC, so the orientation switch starts after
    /// that load completes.
    /// </summary>
    private void SetScreenOrientation()
    {
        StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly());
    }

    #endregion

    /// <summary>
    /// Returns when m_isLibraryStarted is true and no validate request is pending. Traces: after
    /// OnChangeUser the flags are false and false, so it loads; after SubscriptionLoginCR they are
    /// true and true, so it loads; after a plain RefreshUserInfo they are true and false, so it is
    /// ignored. Resetting both flags afterwards means each arming leads to one scene load.
    /// </summary>
    public void HandleSC(ValidatedSessionSC commend)
    {
        if(m_isLibraryStarted == true && m_validateLoginAndLoadScene == false)
        {
            return;
        }

        // The scene to load comes from the user's stored go-to location, read when the event
        // arrives.
        LoadSceneSC callScene = new LoadSceneSC(UserDataManager.instance.GetUserGoToLocation());
        callScene.OnComplete = SetScreenOrientation;
        Transmitter.instance.Send(callScene);

        Transmitter.instance.Send(new ChangeShellPanelSC(true));
        m_isLibraryStarted = true;
        m_validateLoginAndLoadScene = false;
    }

    public void LibraryLogin(string jsonUnityCall)
    {
        UnityWebviewAppCallsAccount.libraryLogin libraryLogin = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.libraryLogin>(jsonUnityCall);

        // Only "libraryLogin" opens the library login; any other type is ignored.
        switch (libraryLogin.popupType)
        {
            case "libraryLogin":
                Transmitter.instance.Send(new OpenLibraryLoginSC(WindowsManager.instance));
                break;
            default:
                break;
        }
    }


    public void OpenTimerPopup(string jsonUnityCall)
	{
		UnityWebviewAppCallsAccount.timerPopup timerObject = JsonConvert.DeserializeObject<UnityWebviewAppCallsAccount.timerPopup>(jsonUnityCall);

		// Only the "timer_site_timer" type is handled. Other types and unknown popup names do
		// nothing.
		switch(timerObject.popupType)
		{
			case "timer_site_timer":
				switch(timerObject.popupName)
				{
					case "expired":
						// "expired" opens only when neither the extend-time nor the
						// disable-confirmation popup is open and the user is outside the parent
						// section.
						if(WindowsManager.instance.ContainsOpenWindow(typeof(DalneTia.Popups.UserTimeLimitExtendTimePopup)) == false &&
							WindowsManager.instance.ContainsOpenWindow(typeof(DalneTia.Popups.UserTimeLimitDisableTimeLimitConfirmationPopup)) == false &&
							ELASceneChecker.IsInParentSection() == false )
						{
							DalneTia.Popups.WindowsManagerExtensions.OpenUserTimeLimitExpiredPopup(WindowsManager.instance);
                        }
						break;
					case "remaining":
						// "remaining" adds one more check: it also waits for the expired popup to
						// be closed, so the time-left popup never opens while the expired popup is
						// open.
						if(WindowsManager.instance.ContainsOpenWindow(typeof(DalneTia.Popups.UserTimeLimitExtendTimePopup)) == false && 
                            WindowsManager.instance.ContainsOpenWindow(typeof(DalneTia.Popups.UserTimeLimitExpiredPopup)) == false && 
                            WindowsManager.instance.ContainsOpenWindow(typeof(DalneTia.Popups.UserTimeLimitDisableTimeLimitConfirmationPopup)) == false && 
                            ELASceneChecker.IsInParentSection() == false )
						{
							DalneTia.Popups.WindowsManagerExtensions.OpenUserTimeLimitTimeLeftPopup(WindowsManager.instance);
                        }
						break;
				}
				break;
		}
	}

    
}
}
