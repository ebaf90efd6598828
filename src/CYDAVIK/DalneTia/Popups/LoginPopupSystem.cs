/*
 * Picks the popup to show after login when the current scene is StudentHomepageMain. The popup key
 * stored in user data is uppercased and parsed as a PopupType. Recognized values open a window or
 * do nothing. Unparsable keys, and values without a case, fall back to a scene lookup in the
 * POPUP_KEY_MAPS entry of the latest resource enumeration layout.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using UnityEngine;
using Newtonsoft.Json.Linq;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.DalneTia.Popups {

	public class LoginPopupSystem : MonoBehaviour,
		ISynapseListener<ResourceEnumerateSC>,
		ISynapseListener<ValidatedSessionSC>
	{
		/// <summary>
		/// Replaced wholesale by each resource enumeration message and may become null if the
		/// message carries none, which the lookup checks for.
		/// </summary>
		private Dictionary<string, object> m_maps = new Dictionary<string, object>();

		public static LoginPopupSystem instance {
			get;
			private set;
		}

		/// <summary>
		/// The instance is assigned in Start rather than Awake, so it is still null during other
		/// components' Awake.
		/// </summary>
		void Start(){
			instance = this;
		}

		public void HandleSC (ValidatedSessionSC command)
		{
			if( SceneLoader.instance.currentSceneName.Equals( "StudentHomepageMain" ) )
			{
				ValidatePopup();
			}
		}
		
		public void HandleSC(LoginSuccessSC command)
		{
			if( SceneLoader.instance.currentSceneName.Equals( "StudentHomepageMain" ) )
			{
				ValidatePopup();
			}
		}
		
		/// <summary>
		/// Validates the popup.
		/// </summary>
		public void ValidatePopup(){
			if(string.IsNullOrEmpty( UserDataManager.instance.GetUserPopupValue()))
			{
				Debug.LogWarning("UserPopupValue is empty in UserDataManager");
				return;
			}

			// A parse failure leaves FALSE, which has no case of its own and falls to the endpoint
			// lookup. Because of ToUpper, "popup_cn_path_upgrade" parses to POPUP_CN_PATH_UPGRADE.
			var _loginPopupType = PopupType.FALSE;
			try {
				_loginPopupType = (PopupType) Enum.Parse(typeof(PopupType), UserDataManager.instance.GetUserPopupValue().ToUpper());
			} catch (Exception e) {
				Debug.LogError(e);
				Debug.Log(UserDataManager.instance.GetUserPopupValue() + " Login Popup does not have a Unity solution");
			}
			switch (_loginPopupType) {
				// Feedback and welcome-back keys are recognized but open nothing and skip the
				// endpoint lookup.
				case PopupType.MESSAGE_POPUP_FEEDBACK:
					break;
				case PopupType.MESSAGE_POPUP_RATE:
					WindowsManager.instance.OpenRateApp ();
					break;
				case PopupType.MESSAGE_POPUP_WELCOME_BACK:
					break;
				case PopupType.POPUP_CN_PATH_UPGRADE:
					AnalyticsReceiver.instance.LogEvent( new CustomAnalyticsEvent( "@cnLevelSelect:openPopup:auto"));
					WindowsManager.instance.OpenLevelSelection ();
					break;
				case PopupType.CN_PATH_UPGRADE_LEVEL1:
					WindowsManager.instance.OpenLevelAnnouncement ();
					break;
				case PopupType.CN_PATH_UPGRADE_LEVEL2:
					WindowsManager.instance.OpenLevelAnnouncementCertified ();
					break;
				default:
					// Passes the raw stored key, not the uppercased one, so the map keys must
					// match its original casing.
					GetPopupFromEndpoint(UserDataManager.instance.GetUserPopupValue());
					break;
			}
		}
		
		/// <summary>
		/// Loads the scene named by the first map entry whose name equals the key with ordinal,
		/// case-sensitive comparison. With no match, nothing is loaded.
		/// </summary>
		void GetPopupFromEndpoint( string p_key )
		{
			if(m_maps != null)
			{
				object popupMaps;
				// A missing entry, or one that is not a JObject, gives null and ends the lookup.
				var popup = m_maps.TryGetValue("POPUP_KEY_MAPS", out popupMaps) ? popupMaps as JObject : null;
				if(popup  != null)
				{
					foreach(JProperty item in (IEnumerable<JToken>)popup )
					{
						var key = item.Name;
						var value = item.Value;
						
						if(p_key == key)
						{
							Transmitter.instance.Send( new LoadSceneSC(  value.ToString()  ));
							break;
						}
					}
				}
			}
		}

		public void HandleSC(ResourceEnumerateSC command)
		{
			m_maps = command.resourceLayout;
		}
	}
}
