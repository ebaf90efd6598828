using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.UserData;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.DalneTia.AboutMe
{
	/// <summary>
	/// About me landing page.
	/// </summary>
	public class AboutMeLandingPage : BasePageWithParameters
	{
		#region Constants

		/// <summary>
		/// Gameobject name of the avatar image
		/// </summary>
		private const string AVATAR_IMAGE = "Avatar";

		/// <summary>
		/// Gameobject name of the avatar's name TMP_Text
		/// </summary>
		private const string USER_NAME = "Username";

		/// <summary>
		/// Gameobject name of the save my progress button.
		/// </summary>
		private const string SAVE_MY_PROGRESS_BUTTON_NAME = "SaveProgress";

		#endregion

		#region Members

		/// <summary>
		/// The instance of the avatar image
		/// </summary>
		private Image m_avatarImage = null;

		/// <summary>
		/// The instance of the username.
		/// </summary>
		private TextMeshProUGUI m_userNameText = null;

		#endregion

		#region Base Overrides

		/// <Includes>
		///		<Calls module = "AboutMe" function ="SetAvatarName"/>
		///		<Calls module = "AboutMe" function ="SetAvatarImage"/>
		/// </ Includes>
		/// <summary>
		/// Mono Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			SetAvatarName();
			SetAvatarImage();
		}

		/// <summary>
		/// The page has loaded: the loading indicator goes off (the page fetches no audio assets, whose answer
		/// turns it off on the sibling pages).
		/// </summary>
		protected override void ParametersHandled()
		{
			base.ParametersHandled();
			CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		#endregion

		#region Implementation
	
		/// <Includes>
		///		<Calls module = "UserData" function ="UserDataManager.instance"/>
		///		<Calls module = "UserData" function ="UserDataManager.GetCurrentUser"/>
		///		<Calls module = "UserData" function ="UserDataManager.GetUserName"/>
		/// </ Includes>
		/// <summary>
		/// Sets the avatar name.
		/// </summary>
		private void SetAvatarName()
		{
			// Get instance of user data manager
			UserDataManager manager = UserDataManager.instance;
			if (manager == null)
			{
				Debug.LogWarning("No instance of UserDataManager");
				return;
			}

			// Get the account data from the manager
			UserDataPayload.AccountData accountData = manager.GetCurrentUser();
			if (accountData == null)
			{
				Debug.LogWarning("AccountData has not been set");
				return;
			}

			// If we don't have a reference to the gameobject we want, find it
			if(m_userNameText == null)
			{
				// Get all the text fields
				TextMeshProUGUI[] textFields = transform.GetComponentsInChildren<TextMeshProUGUI>();

				// Loop though any fields, looking for the user name
				foreach (TextMeshProUGUI item in textFields)
				{
					// If this item is our username, save the component
					if (item.name == USER_NAME)
					{
						m_userNameText = item;
					}
				}
			}

			// Make sure we found it
			if (m_userNameText != null)
			{
				// Set the avatar name
				m_userNameText.text = manager.GetUserName();
			}
			else
			{
				Debug.LogWarning("Could not find Gameobject with Text for user name");
			}
		}
		
		/// <Includes>
		///		<Calls module = "UserData" function ="UserDataManager.instance"/>
		///		<Calls module = "UserData" function ="UserDataManager.GetCurrentUser"/>
		///		<Calls module = "WebServices" function ="LoadWebAssetRequest.Constructor"/>
		///		<Calls module = "WebServices" function ="WebServicesWrapper.instance"/>
		///		<Calls module = "WebServices" function ="WebServicesWrapper.GetAsset"/>
		///		<Calls module = "WebServices" function ="WebServicesWrapper.GetDomainWithKey"/>
		/// </ Includes>
		/// <summary>
		/// Shows the avatar image.
		/// </summary>
		private void SetAvatarImage()
		{
			// Get instance of user data manager
			UserDataManager manager = UserDataManager.instance;
			if (manager == null)
			{
				Debug.LogWarning("No instance of UserDataManager");
				return;
			}

			// Get the account data from the manager
			UserDataPayload.AccountData accountData = manager.GetCurrentUser();
			if (accountData == null)
			{
				Debug.LogWarning("AccountData has not been set");
				return;
			}

			// Get the image
			LoadWebAssetRequest<Sprite> request = new LoadWebAssetRequest<Sprite>();
			request.m_url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) + UserData.UserDataManager.instance.GetCurrentUser().m_avatar;
			request.m_callback = SetAvatarImageCallback;
			request.m_pivot = new Vector2(.5f, .5f);
			WebServicesWrapper.instance.GetAsset<Sprite>(request);
		}
		
		/// <summary>
		/// Sets the avatar image callback.
		/// </summary>
		/// <param name="isSuccess">If set to <c>true</c> is success.</param>
		/// <param name="sprite">texture.</param>
		/// <param name="request">request.</param>
		private void SetAvatarImageCallback(bool isSuccess, Sprite sprite, LoadWebAssetRequest<Sprite> request)
		{
			if (isSuccess)
			{
				// Get all the images
				Image[] images = transform.GetComponentsInChildren<Image>();

				// If we don't have a reference to the right component, find it
				if (m_avatarImage == null)
				{
					// Loop though any images, looking for the avatar image
					foreach (Image item in images)
					{
						// If this item is our avatar image, save the component
						if (item.name == AVATAR_IMAGE)
						{
							m_avatarImage = item;
						}
					}
				}

				// Make sure we found it
				if (m_avatarImage != null)
				{
					m_avatarImage.sprite = sprite;
				}
				else
				{
					Debug.LogWarning("Could not find Gameobject with Image for the avatar");
				}
			}
			else
			{
				Debug.LogWarning("Could not find avatar texture.");
			}
		}

        /// <Includes>
        ///		<Calls module = "Core" function ="LoadingIndicatorHandler.instance"/>
        ///		<Calls module = "Core" function ="LoadingIndicatorHandler.ShowProgressIndicator"/>
        /// </ Includes>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            base.OnReceivedData(response);

            UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        #endregion
    }
}
