/*
 * Drives the login screen built by the loader. Awake maps button object names to handlers, and
 * Start wires every child button and input field by name, picks up the error text and logo, and
 * forces portrait on phones. A login click validates both fields, shows the indicator and sends
 * CallLoginSC; a CallLoginFailedSC reply shows a localized error and hides the indicator.
 * HandleParameters fills the analytics link names that the click handlers log. The other buttons
 * open password help, subscription behind an age gate, terms, privacy or the non-member home page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse;
using CYDAVIK.DalneTia.Shell;

// ReSharper disable once CheckNamespace

public class LoginPage : BasePageWithParameters, IAdditionalContentParametersHandler, ISynapseListener<EndSessionSC>,
    ISynapseListener<UnityWebviewValidatedSC>, ISynapseListener<CallLoginFailedSC>
{
    /// <summary>
    /// Link names for click analytics, read from the page parameters under the *_JSON keys; any
    /// name left null makes SendClickAnalytics skip that click.
    /// </summary>
    private struct LoginAnalyticsData
    {
        public const string LOGIN_JSON="login_linkname";
        public const string PASSWORD_JSON="password_linkname";
        public const string LEARN_MORE_JSON="learn_more_linkname";
        public const string BACK_JSON="back_linkname";
        public string m_login;
        public string m_forgotPassword;
        public string m_learnMore;
        public string m_back;
    }

    private const string LOGIN = "tester@demo.example";
    private const string PASSWORD = "<test-password>";

    private const string HANDLE_PARAMETERS_ANALYTICS = "analytics";
    private const string SUBSCRIPTION_SCENE_NAME = "SubscriptionPage";
    private const int LOGO_WIDTH_STANDARD = 414;
    private const int LOGO_HEIGHT_STANDARD = 78;
    private const int LOGO_WIDTH_HIGH = 828;
    private const int LOGO_HEIGHT_HIGH = 156;

    /// <summary>
    /// Holds the struct's default until HandleParameters runs, so all link names start as null and
    /// no clicks are logged.
    /// </summary>
    private LoginAnalyticsData m_analyticsData;
    private InputField m_loginText;
    private InputField m_passwordText;
	private TextMeshProUGUI m_errorText;
	private Image m_logoImage;

    /// <summary>
    /// Keys are exact GameObject names, and SetupButtons looks each child button up here, so
    /// renaming a button in the prefab needs a matching key.
    /// </summary>
    private Dictionary<string, Action> m_childActions;

    protected override void Awake()
    {
        base.Awake();

        m_childActions = new Dictionary<string, Action>()
                       {
                           {"LoginButton", OnLoginButtonClicked},
                           {"ForgotPasswordButton", OnForgotPasswordClicked},
                           {"LearnMoreButton", OnLearnMoreClicked},
                           {"BackButton", OnBackButtonClicked},
                           {"TermsButton", OnTermsClicked},
                           {"PrivacyButton", OnPrivacyClicked}
                       };
    }

    protected override void Start()
    {
        // SetupButtons relies on m_childActions, which Awake fills before Start runs.
        SetupButtons();
        SetupTextInputs();
        SetupErrorText();
        SetupLogoImage();

        if (QualityManager.GetDeviceType() == HandheldType.PHONE)
        {
            StartCoroutine(SetPortraitOrientation());
        }

        // Debug builds prefill both fields with the fixed values above, which needs both input
        // fields to have been found by SetupTextInputs.
        if (Debug.isDebugBuild)
        {
            m_loginText.text = LOGIN;
            m_passwordText.text = PASSWORD;
        }

        // Hides the loading indicator half a second after setup.
        StartCoroutine(waitThenTurnOffIndicator());
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Logged on every enable, not just the first.
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@login:loginPag",null,null,null,false));
    }

    private IEnumerator SetPortraitOrientation()
    {
        yield return StartCoroutine(OrientationManager.Instance.SetOrientationToPortraitOnly());
    }

    private IEnumerator waitThenTurnOffIndicator()
    {
        yield return new WaitForSeconds(.5f);
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    private void SetupButtons()
    {
        // Matches children by partial name, so any object whose name contains "Button" is visited.
        // Names not in m_childActions are only logged, and mapped names without a Button component
        // are skipped silently.
        foreach (Transform child in transform.FindChildrenWithPartialName("Button"))
        {
            Action buttonAction;
            if (m_childActions.TryGetValue(child.gameObject.name, out buttonAction))
            {
                var button = child.GetComponent<Button>();
                if (button != null)
                {
                    // Wraps the mapped handler in a lambda that captures the buttonAction of this
                    // iteration.
                    button.onClick.AddListener(() => buttonAction());
                }
            }
            else
            {
                Debug.LogWarningFormat("No actions exist to be mapped to Button {0}", child.gameObject.name);
            }
        }
    }

    private void SetupTextInputs()
    {
        foreach (Transform child in transform.FindChildrenWithPartialName("InputField"))
        {
            var inputfield = child.GetComponent<InputField>();
            if (inputfield != null)
            {
                // Every InputField found gets the change listener, including ones with
                // unrecognised names.
                inputfield.onValueChanged.AddListener(OnTextValueChanged);

                switch (child.gameObject.name)
                {
                    case "InputFieldEmail":
                        m_loginText = inputfield;
                        break;
                    case "InputFieldPassword":
                        m_passwordText = inputfield;
                        break;
                    default:
                        Debug.LogWarningFormat("No variables exist for InputField {0}", child.gameObject.name);
                        break;
                }
            }
        }
    }
    
    private void SetupErrorText()
    {
        // Only the first ErrorText child carrying a TextMeshProUGUI is kept; any others are
        // ignored.
        foreach (Transform child in transform.FindChildrenWithName("ErrorText"))
        {
            var errortext = child.GetComponent<TextMeshProUGUI>();
            if (errortext != null)
            {
                m_errorText = errortext;
                // Translates the initial error text if a TextToTranslate_Login sits on the same
                // object.
                if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
                {
                    m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
                }
                break;
            }
        }
    }

	private void SetupLogoImage()
	{
		foreach (Transform child in transform.FindChildrenWithName("logo"))
		{
			var image = child.GetComponent<Image>();
			if (image != null)
			{
				m_logoImage = image;
                break;
			}
		}

        // The localized logo is loaded only for the international market, and only when a logo
        // Image was found.
        if ((m_logoImage) != null && (MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL))
            StartCoroutine(LoadLogo());
	}

    private void OnLoginButtonClicked()
    {
        //analytics
        SendClickAnalytics(m_analyticsData.m_login);

        // The click is logged before validation, so rejected attempts are counted too.
        if (!CheckIfLoginParametersIsValid())
        {
            return;
        }

        // Enable indicator
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

        // The indicator turned on above is turned off by the CallLoginFailedSC handler when the
        // login fails.
        Transmitter.instance.Send(new CallLoginSC(m_loginText.text, m_passwordText.text));
    }

    private void OnTextValueChanged(string changedValue)
    {
        // Revalidates only while an error is showing. For example, with "Please enter a password."
        // displayed, typing a password passes validation and clears the message.
        if(m_errorText.text != string.Empty)
        {
            CheckIfLoginParametersIsValid();
        }
    }

    public void HandleSC(CallLoginFailedSC command)
    {
        // Code 100304 gets the mobile-device message; every other code gets the
        // incorrect-credentials message.
        if (command.m_code == 100304)
            m_errorText.text = "This account can't be logged into with a mobile device.";
        else
            m_errorText.text = "The email address or password you have entered is incorrect.";

        // Translates the message just assigned when the error text has a TextToTranslate_Login.
        if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
        {
            m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
        }        
        
        // Disable indicator
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    /// <summary>
    /// Terms and privacy clicks send no click analytics.
    /// </summary>
    public void OnTermsClicked()
    {
        Transmitter.instance.Send(new LoadSceneSC("TermsAndConditionsOutsidePaywall"));
    }

    public void OnPrivacyClicked()
    {
        Transmitter.instance.Send(new LoadSceneSC("PrivacyPolicyOutsidePaywall"));
    }

    public void HandleSC(UnityWebviewValidatedSC command)
    {
        // A validated webview switches the page to landscape only.
        StartCoroutine(SetLandscapeOrientation());
    }

    private IEnumerator SetLandscapeOrientation()
    {
      yield return StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly());
    }

    public void HandleSC(EndSessionSC command)
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
    }

    private bool CheckIfLoginParametersIsValid()
    {
        // Checks run in order: both empty, then email alone, then password alone. The first match
        // sets its message, translates it and returns false. For example, an empty email with a
        // password set gives "Please enter an email address."
        if (string.IsNullOrEmpty(m_loginText.text) && string.IsNullOrEmpty(m_passwordText.text))
        {
            m_errorText.text = "Please enter an email address and password.";
            if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            return false;
        }
        else if (string.IsNullOrEmpty(m_loginText.text))
        {
            m_errorText.text = "Please enter an email address.";
            if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            return false;
        }
        else if (string.IsNullOrEmpty(m_passwordText.text))
        {
            m_errorText.text = "Please enter a password.";
            if(m_errorText.GetComponent<TextToTranslate_Login>() != null)
                m_errorText.GetComponent<TextToTranslate_Login>().RefreshDumpKeyAndTranslate();
            return false;
        }

        // Clearing the text also stops OnTextValueChanged from revalidating until the next error
        // appears.
        m_errorText.text = string.Empty;
        return true;
    }

    private void OnForgotPasswordClicked()
    {
        // Click analytic event
        SendClickAnalytics(m_analyticsData.m_forgotPassword);
        WindowsManager.instance.OpenForgotPassword();
    }

    private void OnLearnMoreClicked()
    {
        //analytics
	    SendClickAnalytics(m_analyticsData.m_learnMore);

        string SUB_PAGE_MARKET;
        // Builds the subscription scene name: SubscriptionPage alone when the market is None,
        // otherwise SubscriptionPage followed by the market's enum name.
        if (AppData.Market != MarketInfo.None)
            SUB_PAGE_MARKET = SUBSCRIPTION_SCENE_NAME + AppData.Market;
        else
            SUB_PAGE_MARKET = SUBSCRIPTION_SCENE_NAME;

        // Android loads the scene at once; other platforms show the age gate and load the scene
        // only from the gate's callback.
        if (Application.platform == RuntimePlatform.Android)
        {
            Transmitter.instance.Send(new LoadSceneSC(SUB_PAGE_MARKET));
        }
        else
        {
            WindowsManager.instance.OpenAgeGate(() =>
                                                {
                                                    Transmitter.instance.Send(new LoadSceneSC(SUB_PAGE_MARKET));
                                                });
        }
    }

    private void OnBackButtonClicked()
    {
        //analytics
		SendClickAnalytics(m_analyticsData.m_back);

		Transmitter.instance.Send(new LoadSceneSC("NonMemberHomePage"));
    }

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        // Rebuilds the struct, so link names from an earlier call are replaced and any missing key
        // leaves its name null.
        m_analyticsData = new LoginAnalyticsData();
        m_analyticsData.m_login = GetLinkName(LoginAnalyticsData.LOGIN_JSON,dynamic_parameters);
        m_analyticsData.m_forgotPassword = GetLinkName(LoginAnalyticsData.PASSWORD_JSON,dynamic_parameters);
        m_analyticsData.m_learnMore = GetLinkName(LoginAnalyticsData.LEARN_MORE_JSON,dynamic_parameters);
        m_analyticsData.m_back = GetLinkName(LoginAnalyticsData.BACK_JSON,dynamic_parameters);
    }

	private string GetLinkName(string key,Dictionary<string, string> dynamic_parameters)
	{
		string linkName=null;
		// TryGetValue sets linkName to null when the key is absent, so a missing key yields null.
		dynamic_parameters.TryGetValue(key, out linkName);
		return linkName;
	}

	private void SendClickAnalytics(string linkName)
    {
        // Null or empty link names are skipped, which turns off logging for buttons without a
        // configured name.
        if (!string.IsNullOrEmpty(linkName))
        {
	        AnalyticsReceiver.instance.LogClickEvent(linkName);
        }
    }

    private IEnumerator LoadLogo()
	{
		string device_path = "jar:file://" + Application.dataPath + "!/assets/";
		string filePath = System.IO.Path.Combine(device_path, ("locales"));
		filePath = System.IO.Path.Combine(filePath, (LanguageToString.languageToString[TranslationManager.instance.localizedLanguage]));
		filePath = System.IO.Path.Combine(filePath, ("Logo/Logo_login.png"));

		Texture2D logotex = null;

		if (filePath.Contains ("://")) 
	    {
			WWW www = new WWW (filePath);
			yield return www;
			logotex = www.texture;
			www.Dispose();
		}        
		
		if ( (logotex) != null)
		{
            // The sprite spans the whole texture with a centered pivot, and the logo object is
            // activated only after a texture arrives.
            m_logoImage.sprite = Sprite.Create(logotex, new Rect(0, 0, logotex.width, logotex.height), new Vector2(0.5f, 0.5f));
            m_logoImage.gameObject.SetActive(true);
		}
	}
}
