/*
 * Puts a password gate in front of the parents' area. InitPasswordPage binds the named child
 * objects, wires the three buttons and starts hidden. A ParentDashboardPasswordTimerExpiredSC
 * message shows the gate again when it is not already up and the screen orientation matches this
 * prefab variant. Continue sends the typed text to the user data's ValidatePassword and clears the
 * field; a valid answer hides the gate, and anything else shows an error message. Update recolours
 * the input outline every frame, and Show and Hide also send popup messages to
 * UnityWebviewController.
 */
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.Webview;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentDashboardPassword : BasePage, 
        ISynapseListener<ParentDashboardPasswordTimerExpiredSC>
    {
        private readonly string STUDENT_HOMEPAGE_LOCATION = "StudentHomepageMain";
        private readonly string BACK_BTN_NAME = "BackButton";
        private readonly string CONTINUE_BTN_NAME = "ContinueButton";
        private readonly string FORGOT_PASSWORD_BTN_NAME = "ForgotPasswordButton";
        private readonly string PASSWORD_TXT_FIELD_NAME = "PasswordInputField";
        private readonly string INFO_TXT_NAME = "ErrorMessage";
        private readonly string CONTENT_CAMERA = "ContentCamera";
        private readonly string INPUTFIELD_OUTLINE_OBJECT_NAME = "Outline";
        /// <summary>
        /// English texts written into the info text, which ShowInfoText then re-translates.
        /// </summary>
        private readonly string WRONG_PASSWORD_ERROR_MESSAGE = "The password was incorrect. Please try again.";
        private readonly string EMPTY_PASSWORD_ERROR_MESSAGE = "Please enter your password.";


        private Button m_backButton;
        private Button m_continueButton;
        private Button m_forgotPasswordButton;
        private TextMeshProUGUI m_infoText;
        private TextToTranslate_ParentDashboard m_infoTextTranslation;
        private InputField m_passwordTextField;
        private Camera m_contentCamera;

        private Image inputFieldOutline;

        /// <summary>
        /// Hex colours with alpha, read through FromHex in Update.
        /// </summary>
        private string inputFieldOutlineErrorColor = "F84900FF";
        private string inputFieldOutlineActiveColor = "1F9DE9FF";
        private string inputFieldOutlineInactiveColor = "AEAEAEFF";

        /// <summary>
        /// Set by InitPasswordPage and compared with Screen.orientation before a timer-driven Show.
        /// </summary>
        private bool isLandscapePrefab;

        /// <summary>
        /// Needs InitPasswordPage to have filled m_infoText, m_passwordTextField and
        /// inputFieldOutline first. Precedence: a visible error text gives the error colour even
        /// while the field is focused, and focus wins over the inactive colour.
        /// </summary>
        private void Update()
        {
            if (m_infoText.gameObject.activeSelf)
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineErrorColor);
            }
            else if (m_passwordTextField.isFocused)
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineActiveColor);
            }
            else
            {
                inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
            }
        }

        /// <summary>
        /// Reopens the gate on the timer message, except when it is already showing or when this
        /// instance is the variant for the other orientation.
        /// </summary>
        public void HandleSC(ParentDashboardPasswordTimerExpiredSC command)
        {
            if (IsPopupActive == false && IsOrientationCurrentWithPrefabType())
            {
                Show();
            }
        }

        /// <summary>
        /// Any of the three landscape values matches a landscape prefab, but only Portrait matches
        /// a portrait prefab. Example: LandscapeRight with isLandscapePrefab true gives true;
        /// PortraitUpsideDown with it false gives false.
        /// </summary>
        private bool IsOrientationCurrentWithPrefabType()
        {
            bool orientationIsCurrent = false;
            if (((Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight) && isLandscapePrefab) ||
                (Screen.orientation == ScreenOrientation.Portrait && isLandscapePrefab == false))
            {
                orientationIsCurrent = true;
            }

            return orientationIsCurrent;
        }

        /// <summary>
        /// Sets the initial orientation and hides the shell panel as soon as the page object wakes,
        /// before InitPasswordPage runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            OrientationManager.Instance.SetInitialOrientation();
            Transmitter.instance.Send(new ChangeShellPanelSC(false));
        }
        
        /// <summary>
        /// Must run before the page is used, since Update and the button handlers read the fields
        /// found here. It ends hidden, which also sends ParentDashboardPasswordPopupHiddenSC.
        /// </summary>
        public void InitPasswordPage(bool isLandscapePrefab)
        {
            this.isLandscapePrefab = isLandscapePrefab;
            
            m_backButton = GetComponentByName<Button>(BACK_BTN_NAME);
            m_continueButton = GetComponentByName<Button>(CONTINUE_BTN_NAME);
            m_forgotPasswordButton = GetComponentByName<Button>(FORGOT_PASSWORD_BTN_NAME);
            m_infoText = GetComponentByName<TextMeshProUGUI>(INFO_TXT_NAME);
            m_infoTextTranslation = GetComponentByName<TextToTranslate_ParentDashboard>(INFO_TXT_NAME);
            m_passwordTextField = GetComponentByName<InputField>(PASSWORD_TXT_FIELD_NAME);
            m_contentCamera = GetComponentByName<Camera>(CONTENT_CAMERA);
            inputFieldOutline = GetComponentByName<Image>(INPUTFIELD_OUTLINE_OBJECT_NAME);

            HideInfoText();
            SetUpButtonListeners();            
            Hide();
        }

        /// <summary>
        /// Searches this object and all descendants, inactive ones included, and returns the
        /// component from the first Transform with that exact name, which may itself be null. No
        /// match logs a warning and returns default(T).
        /// </summary>
        public T GetComponentByName<T>(string p_objectName)
        {
            Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in allTransforms)
            {
                if (child.name == p_objectName)
                {
                    return child.GetComponent<T>();
                }
            }

            Debug.LogWarning("No object name " + p_objectName + " was found in " + transform.name);
            return default(T);
        }

        private void SetUpButtonListeners()
        {
            m_backButton.onClick.AddListener(OnBackButtonClicked);
            m_continueButton.onClick.AddListener(OnContinueClicked);
            m_forgotPasswordButton.onClick.AddListener(OnForgotPasswordClicked);
        }

        private void OnForgotPasswordClicked()
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup", "ForgotPassword", "Popup_ForgotPassword"));
        }

        /// <summary>
        /// Leaves the gate for the location stored in user data, or for the student home page when
        /// none is set.
        /// </summary>
        private void OnBackButtonClicked()
        {
            string goToLocation = UserDataManager.instance.GetUserGoToLocation();

            if(string.IsNullOrEmpty(goToLocation))
            {
                Transmitter.instance.Send(new LoadSceneSC(STUDENT_HOMEPAGE_LOCATION));    
            }
            else
            {
                Transmitter.instance.Send(new LoadSceneSC(goToLocation));
            }

            
        }

        /// <summary>
        /// The field is cleared right after the request is sent, whatever the outcome, so a retry
        /// starts empty.
        /// </summary>
        private void OnContinueClicked()
        {
            HideInfoText();
            if (m_passwordTextField != null)
            {                
                ValidatePassword(m_passwordTextField.text);                
                m_passwordTextField.text = string.Empty;
            }
            else
            {
                Debug.LogError("No component was referenced to password input field");
            }
        }

        /// <summary>
        /// The progress indicator stays on until one of the two callbacks reaches
        /// FinishOnPasswordValidated.
        /// </summary>
        private void ValidatePassword(string p_password)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            UserDataManager.instance.MasterUserData.ValidatePassword(p_password, OnPasswordValidated, OnPasswordValidatedError);
        }

        private void ShowInfoText(string errorMessage)
        {
            m_infoText.gameObject.SetActive(true);
            m_infoText.text = errorMessage;

            m_infoTextTranslation.RefreshDumpKeyAndTranslate();
        }
        
        private void HideInfoText()
        {
            m_infoText.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the error, switches off the canvas parts and camera, then sends both popup
        /// messages. Runs at start-up as well as after a valid password.
        /// </summary>
        public void Hide()
        {
            HideInfoText();
            ChangePasswordPageState(false);
            UnityWebviewController.instance.HandleSC(new AllPopupsDestroyedSC());
            Transmitter.instance.Send(new ParentDashboardPasswordPopupHiddenSC());
        }

        /// <summary>
        /// Tells the web view controller a popup was instantiated before enabling the canvas parts.
        /// </summary>
        public void Show()
        {
            UnityWebviewController.instance.HandleSC(new PopupInstantiatedSC());
            ChangePasswordPageState(true);
        }

        /// <summary>
        /// True only while the content camera's object exists and is active in the hierarchy.
        /// ChangePasswordPageState toggles that object, so the flag follows Show and Hide.
        /// </summary>
        public bool IsPopupActive
        {
            get { return m_contentCamera != null &&  m_contentCamera.gameObject != null && m_contentCamera.gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Switches canvas, scaler and raycaster together, so a hidden gate neither draws nor takes
        /// input; the camera is optional.
        /// </summary>
        private void ChangePasswordPageState(bool p_show)
        {
            GetComponent<Canvas>().enabled = p_show;
            GetComponent<CanvasScaler>().enabled = p_show;
            GetComponent<GraphicRaycaster>().enabled = p_show;

            if (m_contentCamera != null)
            {
                m_contentCamera.gameObject.SetActive(p_show);
            }
        }

        /// <summary>
        /// Any response other than valid == true counts as a wrong password; the indicator is
        /// turned off either way.
        /// </summary>
        private void OnPasswordValidated(CYDAVIK.DalneTia.Models.Parent.ValidatePassword p_payload)
        {
            if (p_payload.valid == true)
            {
                Hide();
            }
            else
            {
                ShowInfoText(WRONG_PASSWORD_ERROR_MESSAGE);
            }

            this.FinishOnPasswordValidated();
        }

        /// <summary>
        /// Endpoint failures are logged and reported through the info text; the indicator is then
        /// cleared as on a normal reply.
        /// </summary>
        private void OnPasswordValidatedError(IEndpointError error)
        {
            Debug.LogError("OnPasswordValudatedError returned with an error: " + error);
            this.ShowInfoText(EMPTY_PASSWORD_ERROR_MESSAGE); 
            
            this.FinishOnPasswordValidated();
        }

        private void FinishOnPasswordValidated()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
    }
}
