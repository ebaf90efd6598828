/*
 * Runs the member session. On wake it derives a device key from the device name, flags stale saved
 * data and starts a version check that waits for the config to load. A login command posts
 * credentials with the device key and hash; a successful reply stores the token and a device-bound
 * content hash in PlayerPrefs and broadcasts success. Validation, restore and resume all post
 * token, device key and hash to the revalidate endpoint and share one reply handler, which either
 * refreshes the stored values or logs out. Logout clears the stored keys and sets a flag that the
 * next resource-enumerate command reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.AppSession.V1
{
    public class AppSessionManager : MonoBehaviour,
        ISynapseListener<ResourceEnumerateSC>,
        ISynapseListener<LoginSuccessSC>,
        ISynapseListener<ValidateSC>,
        ISynapseListener<RestoreSessionSC>,
        ISynapseListener<LogoutSC>,
        ISynapseListener<ActionStackIsEmptySC>,
		ISynapseListener<CallLoginSC>
	{
        /// <summary>
        /// Field names used in the login and revalidate request bodies.
        /// </summary>
        protected static readonly string TOKEN = "token";
        protected static readonly string CONTENT_TOKEN = "content_token";
        protected static readonly string CONTENT_HASH = "content_hash";

        /// <summary>
        /// PlayerPrefs keys for the saved session; both must be non-empty for a session to count as
        /// stored.
        /// </summary>
        public const string CONTENT_HASH_PLAYER_PREFS = "content_hash_player_pref";
        public const string TOKEN_PLAYER_PREFS = "token_player_pref";
        protected const string VALIDATE_KEY = "member_revalidate";
        protected const string LOGIN_ENDPOINT_KEY = "member_login";
        protected const string APP_VERSION = "appVersion";

		/// <summary>
		/// Set in Awake, so the last manager to wake is the one reached through this field.
		/// </summary>
		public static AppSessionManager instance;

		/// <summary>
		/// Holds either a freshly computed SHA-512 hash or the value copied from PlayerPrefs.
		/// </summary>
		protected string m_loginHash = null;
        protected SessionData m_data = new SessionData();
        /// <summary>
        /// Awake overwrites both with the device name and its hash before any request uses them.
        /// </summary>
        protected string m_secretKey = "placeholder_secret";
		protected string m_secretHash = "placeholder_secret_hash";

        /// <summary>
        /// Set true on login success and cleared only by SetPidWasSent.
        /// </summary>
        public bool shouldSendPid { get; protected set; }
        protected bool m_shouldClearCookies = false;
        protected bool m_loggingOut = false;
        /// <summary>
        /// True from a restore request until its validation reply has been handled.
        /// </summary>
        public bool m_restoringSession = false;

        #region Unity methods
        /// <summary>
        /// The device key must be set before its hash is computed. CheckForOutdatedCookies must run
        /// before the coroutine saves the app version; in the reverse order, a first launch would
        /// already find a stored version and the flag would stay false.
        /// </summary>
        protected void Awake()
        {
            instance = this;

            m_secretKey = SystemInfo.deviceName;
			// Hashes the device name alone, because an empty token adds nothing to the input.
			m_secretHash = GenerateHash(m_secretKey, string.Empty);

            CheckForOutdatedCookies();
            StartCoroutine(CheckForOutdatedAppVersion());
		}
#endregion

        #region Resource Enumerate Call.
        /// <summary>
        /// Stores the resource data, forwards the kill-switch data, and, right after a logout,
        /// either restores a stored session or loads the post-logout scene. Clearing the flag means
        /// only the first enumeration after a logout takes that branch.
        /// </summary>
        public void HandleSC(ResourceEnumerateSC command)
        {
			m_data.resourceData = command.resourceData;

            var killData = command.resourceData.m_actionData.killSwitchData;
            Transmitter.instance.Send(new KillSwitchSC(killData));

            if (m_loggingOut)
            {
                //in this case LOGOUT was called from inside the app
                if (instance.HasSessionDataInPlayerPrefs())
                {
                    //this user logged in, to skip the invalid SESSION screen
                    Transmitter.instance.Send(new RestoreSessionSC());
                }
                else
                {
                    //this user is NOT logged in, return to OPENING screen
                    LoadSceneAfterLogout();
                }

                m_loggingOut = false;
            }
        }

        /// <summary>
        /// Empty hook for subclasses to pick the scene shown after logout.
        /// </summary>
        protected virtual void LoadSceneAfterLogout()
        {

        }

        #endregion
        #region Login Call.

        /// <summary>
        /// Sends the credentials as a JSON array; for example, login "kid" and password "pw" give
        /// arguments ["kid","pw"]. The device key and its hash go with them.
        /// </summary>
        public void HandleSC(CallLoginSC command)
        {
			Dictionary<string, string> loginFields = new Dictionary<string, string>();
            List<string> ands = new List<string>();

            ands.Add(command.Login);
            ands.Add(command.Password);
			loginFields.Add("arguments", JsonConvert.SerializeObject(ands));
			loginFields.Add(CONTENT_TOKEN, m_secretKey);
			loginFields.Add(CONTENT_HASH, m_secretHash);

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(LOGIN_ENDPOINT_KEY, loginFields,
				OnLoginComplete<UserDataModel>, OnLoginFailure, OnLoginTimeOut);
		}

        /// <summary>
        /// Handles the login reply. On success it stores the token, builds the device-bound hash
        /// and broadcasts LoginSuccessSC; on failure it passes the server error code to the hook
        /// and to CallLoginFailedSC.
        /// </summary>
        protected void OnLoginComplete<T>(CYDAVIKWebServicesResponse<T> payload) where T : UserDataModel
        {
			if(payload.m_success)
			{
                // A reply directing to the teacher registration path ends the login here: it shows
                // a popup, hides the indicator, and stores no token or session.
                if (payload.m_payload.m_goTo == "LOCATION_TEACHER_REGPATH")
                {
                    Transmitter.instance.Send(new OpenPopupSC("POPUP_ACCOUNT_UNAVAILABLE"));
                    LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                    return;
                }

                // The subclass hook runs before the token and session data are stored.
                OnLoginSuccess();
				shouldSendPid = true;

                PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, payload.m_payload.m_token);
				Debug.Log("AppSessionManager: Login payload received.");

				Debug.Log("AppSessionManager: Login Successful.");
				if (m_data == null)
				{
					m_data = new SessionData();
                }
                m_data.loginData = payload.m_payload;

				UserDataManager.instance.Initialize(m_data.loginData);

				try
				{
                    // When the server supplies a content hash, the stored hash is SHA-512 of that
                    // hash followed by the device name; otherwise the previously saved hash is
                    // reused.
                    if (m_data.loginData != null && !string.IsNullOrEmpty(m_data.loginData.m_contentHash))
					{
						m_loginHash = GenerateHash(m_data.loginData.m_contentHash, m_secretKey);
					}
					else
					{
						m_loginHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
					}
				}
                catch (System.Exception e)
                {
					Debug.LogError("AppSessionManager: Failed to load Hash: " + e);
					// Returning here skips saving the hash and sending LoginSuccessSC, although
					// the token has already been saved.
					return;
                }

				PlayerPrefs.SetString(CONTENT_HASH_PLAYER_PREFS, instance.GetLoginHash());
				PlayerPrefs.Save();

                // Alert list of objects listening to the response.
                Transmitter.instance.Send(new LoginSuccessSC(payload.m_payload));
            }
			else
			{
                // The failure branch reads the error code from the payload, so a failed reply must
                // still carry one.
                OnLoginUnsuccessfull(payload.m_payload.m_error.m_code);
				Transmitter.instance.Send(new CallLoginFailedSC(payload.m_payload.m_error.m_code));
			}
        }

        protected virtual void OnLoginFailure()
        {

        }

        protected virtual void OnLoginTimeOut()
        {

        }

        //New user has logged in.
        protected virtual void OnLoginSuccess()
        {

        }

        protected virtual void OnLoginUnsuccessfull(int code)
        {

        }

        /// <summary>
        /// Empty receiver; subclasses can react to their own success broadcast.
        /// </summary>
        public virtual void HandleSC(LoginSuccessSC command)
        {

        }
        #endregion
        #region Login Validate Call.
        /// <summary>
        /// Revalidates the current session and routes the reply to the shared handler.
        /// </summary>
        public void HandleSC(ValidateSC command)
        {
            Validate(OnLoginValidated);
        }

        /// <summary>
        /// Recomputes the hash the same way login does, then posts the in-memory token with the
        /// device key and hash; the caller decides how the reply is handled.
        /// </summary>
        protected void Validate(System.Action<SessionValidationResponse> onComplete)
        {
            try
            {
                if (m_data.loginData != null && !string.IsNullOrEmpty(m_data.loginData.m_contentHash))
                {
                    m_loginHash = GenerateHash(m_data.loginData.m_contentHash, m_secretKey);
                }
                else
                {
                    m_loginHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Failed to load Hash: " + e);
                return;
            }

            Dictionary<string, string> validateFields = new Dictionary<string, string>();
            validateFields.Add(TOKEN, GetToken());
            validateFields.Add(CONTENT_TOKEN, m_secretKey);
            validateFields.Add(CONTENT_HASH, m_loginHash);

            WebServicesWrapper.instance.ApiRequestWithEndpoint<SessionValidationResponse>(VALIDATE_KEY, validateFields, onComplete);
        }

        /// <summary>
        /// Shared reply handler for validate, restore and resume.
        /// </summary>
        protected void OnLoginValidated(SessionValidationResponse response)
        {
            if (response.success)
            {
                Debug.Log("Login Validation Successful");

                // Session data is replaced only when the reply carries a token; otherwise the
                // existing session data stays, but the user data manager is still initialized from
                // the reply.
                if (!string.IsNullOrEmpty(response.m_token))
                {
                    m_data = new SessionData();
                    response.userDataPayload.m_token = response.m_token;
                    m_data.loginData = response.userDataPayload;
                }

                UserDataManager.instance.Initialize(response.userDataPayload);

                // Writes the hash and token back so a later restore can send them; GetToken gives
                // an empty string if no token is held.
                PlayerPrefs.SetString(CONTENT_HASH_PLAYER_PREFS, instance.GetLoginHash());
                PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, instance.GetToken());
                PlayerPrefs.Save();

                Transmitter.instance.Send(new ValidatedSessionSC(response.userDataPayload));
            }
            else
            {
                Debug.Log("Validation Failed");
                // A failed validation logs out, and the LogoutSC handler deletes the stored
                // session keys.
                Logout();
            }

            // Cleared on both outcomes, so a restore never stays marked as running after its
            // reply.
            m_restoringSession = false;
        }
        #endregion
        #region RestoreSession Response.
        /// <summary>
        /// Restores from PlayerPrefs alone. The stored hash is sent as it is, not hashed again,
        /// because it is already the device-bound value built at login or validation.
        /// </summary>
        public void HandleSC(RestoreSessionSC command)
        {
            m_restoringSession = true;

            string currenContent = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
            string currentToken = PlayerPrefs.GetString(TOKEN_PLAYER_PREFS);
            m_loginHash = currenContent;

            Dictionary<string, string> validateFields = new Dictionary<string, string>();
            validateFields.Add(TOKEN, currentToken);
            validateFields.Add(CONTENT_TOKEN, m_secretKey);
            validateFields.Add(CONTENT_HASH, m_loginHash);

			// The stored pid is restored in the web services wrapper before the request goes out.
			WebServicesWrapper.instance.RestorePidValue();

			WebServicesWrapper.instance.ApiRequestWithEndpoint<SessionValidationResponse>(VALIDATE_KEY, validateFields, OnLoginValidated);
        }
        #endregion
        #region SetPidWasSent
        public void SetPidWasSent()
        {
            shouldSendPid = false;
        }
        #endregion
        #region Get Token
        /// <summary>
        /// Returns an empty string, never null, when session data, the user model or its token is
        /// missing.
        /// </summary>
        public string GetToken()
        {
            if (m_data == null)
            {
                Debug.LogWarning("AppSessionManager: GetToken: No session data found.");
                return string.Empty;
            }

            if (m_data.loginData == null)
            {
                Debug.LogWarning("AppSessionManager: GetToken: No user-data model found.");
                return string.Empty;
            }

            if (string.IsNullOrEmpty(m_data.loginData.m_token))
            {
                Debug.LogWarning("AppSessionManager: GetToken: No token found in current user-data model");
                return string.Empty;
            }

            Debug.Log("AppSessionManager: GetToken: Token found on current user-data model.");
            return m_data.loginData.m_token;
        }

        /// <summary>
        /// Writes to memory and PlayerPrefs only when the token differs, so repeated identical
        /// tokens cause no save. Without a user model the token is dropped.
        /// </summary>
        public void SetNewToken(string szToken)
        {
            if (m_data.loginData == null)
            {
                Debug.LogWarning("AppSessionManager: SetNewToken: No user-data model found.");
                return;
            }

			if (m_data.loginData.m_token != szToken)
			{
				m_data.loginData.m_token = szToken;
				PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, szToken);
				PlayerPrefs.Save();

				Debug.Log("Token updated.");
			}
        }
        #endregion
        #region Get Login Hash
        public string GetLoginHash()
        {
            return m_loginHash;
        }

        /// <summary>
        /// Concatenates the two inputs, treating null as empty, and returns the lowercase hex form
        /// of their SHA-512 hash, 128 characters long. It returns null only when both inputs are
        /// empty.
        /// </summary>
        public string GenerateHash(string contentHash, string token)
        {
            //build string
            string inputStrin = ((!string.IsNullOrEmpty(contentHash)) ? contentHash : string.Empty)
                + ((!string.IsNullOrEmpty(token)) ? token : string.Empty);

            if (string.IsNullOrEmpty(inputStrin))
            {
                Debug.LogError("AppSessionManager: Empty string can't be turned into encoded hash.");
                return null;
            }

            // generate hash
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputStrin);
            System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create();
            byte[] hashBytes = sha512.ComputeHash(bytes);

            // create readable string
            string stringToBeReturned = System.BitConverter.ToString(hashBytes);
            // BitConverter joins the bytes as "AB-CD-…", so the dashes are removed and the letters
            // lowercased.
            stringToBeReturned = stringToBeReturned.Replace("-", string.Empty);
            stringToBeReturned = stringToBeReturned.ToLower();

            return stringToBeReturned;
        }
        #endregion

        #region HasSessionDataInPlayerPrefs
        /// <summary>
        /// Returns whether or not we have stored session information in the player's preferences 
        /// </summary>
        /// <returns><c>true</c>, if session data in player preferences was haSed, <c>false</c> otherwise.</returns>
        public bool HasSessionDataInPlayerPrefs()
        {
            string currenContent = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
            string currentToken = PlayerPrefs.GetString(TOKEN_PLAYER_PREFS);

            if (string.IsNullOrEmpty(currenContent) || string.IsNullOrEmpty(currentToken))
            {
                return false;
            }
            return true;
        }

        #endregion
        #region Handle Logout
        /// <summary>
        /// Resets the in-memory session and broadcasts LogoutSC, which this class also handles to
        /// clear storage.
        /// </summary>
        protected void Logout()
        {
			m_data = new SessionData();
			Transmitter.instance.Send(new LogoutSC());
		}

		/// <summary>
		/// Clears memory and stored keys, hides the shell panel, and sets the flag that the next
		/// resource enumeration checks before reinitializing web services.
		/// </summary>
		public void HandleSC(LogoutSC command)
        {
            m_data = new SessionData();
            PlayerPrefs.DeleteKey(CONTENT_HASH_PLAYER_PREFS);
            PlayerPrefs.DeleteKey(TOKEN_PLAYER_PREFS);
            PlayerPrefs.Save();

            Transmitter.instance.Send(new ChangeShellPanelSC(false));

			m_loggingOut = true;
			WebServicesWrapper.instance.Initialize();
		}

        protected void ShowExitMessage()
        {
            Transmitter.instance.Send(new OpenPopupSC("POPUP_END_SESSION_CONFIRM"));
        }

        public void HandleSC(ActionStackIsEmptySC command)
        {
            ShowExitMessage();
        }
        #endregion
        #region Clear Data Below Version

        /// <summary>
        /// True only when neither a stored session nor a stored app version exists, which means
        /// nothing was saved by an earlier run.
        /// </summary>
        protected void CheckForOutdatedCookies()
        {
            m_shouldClearCookies = !HasSessionDataInPlayerPrefs() && !HasUnityAppVersion();
        }

        /// <summary>
        /// One-shot read: the first caller gets the flag, and later callers get false.
        /// </summary>
        public bool ConsumeShouldClearCookies()
        {
            bool wasSet = m_shouldClearCookies;
            m_shouldClearCookies = false;
            return wasSet;
        }

        /// <summary>
        /// Waits for the config because the threshold comes from ClearDataBelowVersion.
        /// </summary>
        protected IEnumerator CheckForOutdatedAppVersion()
        {
            yield return new WaitUntil( () => AppData.IsConfigLoaded );

            // Clears only when a stored version exists, differs from the running one, and numbers
            // lower than the threshold. For example, stored "1.2.3" gives 1020300, below "2.0.0"
            // at 2000000, so all prefs, including the session, are deleted.
            if (PlayerPrefs.HasKey(APP_VERSION) &&
                PlayerPrefs.GetString(APP_VERSION) != Application.version &&
                VersionNumberToInt(PlayerPrefs.GetString(APP_VERSION)) < VersionNumberToInt(AppData.ClearDataBelowVersion))
            {
                Debug.Log("clearing player prefs, because we jumped ClearDataBelowVersion");
                PlayerPrefs.DeleteAll();
            }

            // Saved on every launch, after any clearing, so the next launch compares against this
            // version.
            SaveUnityAppVersion();
        }

		///Versions are legitemately communnicated in this format MAJOR.MINOR.PATCH-BUILD and if there is any conversion necessary
		///it should be handled by the back end
		///
		///We have until 2055 to make sure we stop using a 10 charactor limit to ensure int's parsing properly
		///3002 10 03 00 03 is the largest version value possible with this paring
		///since the format looks like MAJOR.MINOR.PATCH-BUILD the first int will be TotaleDigits - 8
		///we use 00 becuase it signifies a release, 10 is does not seem appropercate as we used 2 digets for debug and beta in the past
		///we need 100 values min 00-99 but more would be nice 
		///we used 4 digits for our build numbers but allowing 6 would be neccasary to ensure good compatability with our build servers
		private int VersionNumberToInt(string vn)
        {
			// Returns 0 for null input, fewer than three parts, or a result too large for an int.
			int converted = 0;

			if (vn != null )
			{

				// Splits into at most four parts, so a fourth part keeps any further dots.
				string[] versions = vn.Split(new char[]{'.'},4);
				string rangeFormat = "00";

				System.Text.StringBuilder result = new System.Text.StringBuilder(13);

                if (versions.Length < 3)
                {
                    Debug.LogWarning(string.Format("AppSessionManager: Error parsing app version. Please check that the app version is correctly formatted in settings."));
                    return 0;
                }

				result.Append(versions[0]);//MAJOR
				result.Append(versions[1].ToInt().ToString(rangeFormat));//MINOR not accounting for more than 100 versions, we should not have that many
				result.Append(versions[2].ToInt().ToString(rangeFormat));//PATCH not accounting for more than 100, we should not have that many
				if (versions.Length >= 4 && versions[3] != null)
				{
					result.Append(versions[3].ToInt().ToString(rangeFormat));//BUILD less than 100 as well
				}
				else
				{
					result.Append(rangeFormat);
				}

                // Results above int.MaxValue (2147483647) fail to parse; for example, major 2148
                // gives "2148000000" and converts to 0.
                if (!int.TryParse(result.ToString(), out converted))
                {
                    converted = 0;
                }
            }
            return converted;
        }

        protected bool HasUnityAppVersion()
        {
            return PlayerPrefs.HasKey(APP_VERSION);
        }

        protected void SaveUnityAppVersion()
        {
            PlayerPrefs.SetString(APP_VERSION, Application.version);
            PlayerPrefs.Save();
        }
        #endregion

        /// <summary>
        /// On resume, a logged-in session is revalidated through the shared reply handler.
        /// </summary>
        protected void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                // Verify gplay received a valid token since AccessToken token is no longer global. 
                // GPLAY is only sending a token whenever a notification occurs.
                if (m_data.loginData != null)
                    Validate(OnLoginValidated);
			}
		}
	}
}
