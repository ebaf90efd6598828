/*
 * A popup window that announces a new level. When shown, it loads a localized header image and
 * sends two asset requests, one keyed by the default language and one by the localization
 * language. Each request's response builds announcement and rollover clip lists, then plays the
 * announcement for the current language. Pressing the call-to-action button sends a LoadSceneSC,
 * and when a LoadSceneSC arrives the window closes. Holding that button for ROLLOVER_TIME plays a
 * rollover clip and makes the release ignored. Language changes refresh the header and replay the
 * audio, and OnDestroy stops, releases and destroys every clip the window tracked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UnityAudio.V1;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using CYDAVIK.WebServices.V1;
using CYDAVIK.AppSession.V1;
using System;
using Newtonsoft.Json;


namespace CYDAVIK.DalneTia.Popups
{
	/// <summary>
	/// Implementing ISynapseListener&lt;LoadSceneSC&gt; is what lets HandleSC run when a
	/// LoadSceneSC is delivered, including the one this window sends from
	/// OnGoToLearningPathButtonClick.
	/// </summary>
	public class NewLevelAnnouncement : ELAWindow, ISynapseListener<LoadSceneSC>
	{
		private const string m_rateRespondEndpoint = "popup_response";

		/// <summary>
		/// Scene path placed in the LoadSceneSC sent when the call-to-action button is pressed.
		/// </summary>
		public static string SCENE_URL = "/html5/abc/path_section";

		private const string IMAGE_PATH = "Content/UIPanel/PopupContent/Header/Image";
		private const string WEVE_SEPARATED = "weve_separated_the_often";
		private const string VISIT_THE_LEARNING_PATH = "visit_the_learning";
		private const string GO_TO_THE_LEARNING_PATH = "go_to_the_learning";
		private const string CTA_BUTTON_RIGHT = "CTAButtonRight";
		private const string CLOSE_BUTTON = "CloseButton";

		/// <summary>
		/// Asset endpoint used by both InitializeAudio and InitializeAudio_Int.
		/// </summary>
		private string GET_ASSETS_ENDPOINT = "unity_get_assets";
		/// <summary>
		/// Lists without the _int suffix are filled from the default-language response and used
		/// when the language is en_US; the _int lists come from the localization-language response
		/// and are used otherwise.
		/// </summary>
		private List<SoundConfigParamObject> m_configs_announcement = new List<SoundConfigParamObject>();
		private List<SoundConfigParamObject> m_configs_announcement_int = new List<SoundConfigParamObject>();
		private List<SoundConfigParamObject> m_configs_rollover = new List<SoundConfigParamObject>();
		private List<SoundConfigParamObject> m_configs_rollover_int = new List<SoundConfigParamObject>();

		private Image m_headerTextImage;
		private Texture2D m_headerTexture;
		private Button m_gotoButton;

		/// <summary>
		/// Configs returned by PlayPlaylist, kept so CleanDynamiteAudioClip can stop and free them
		/// before the next playback or on destroy.
		/// </summary>
		private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
		/// <summary>
		/// Lets OnToggleLanguage replay audio only when the language really differs from the last
		/// one seen.
		/// </summary>
		private Language previousLanguage = Language.en_US;

		// Button rollover
		private float ROLLOVER_TIME = 0.5f;
		/// <summary>
		/// Becomes true once the rollover clip has played during a press; OnWindowButtonPressed
		/// then ignores the call-to-action press.
		/// </summary>
		private bool m_isRollOverSoundTriggered = false;
		private Coroutine m_RollOverCoroutine;

		/// <summary>
		/// Keys looked up in the asset map; each becomes one clip, added to the playlist in this
		/// order.
		/// </summary>
		readonly List<string> AUDIO_MAP_ANNOUNCEMENT = new List<string>()
        {
			WEVE_SEPARATED,
			VISIT_THE_LEARNING_PATH
		};

		readonly List<string> AUDIO_MAP_ROLLOVER = new List<string>()
		{
			GO_TO_THE_LEARNING_PATH
		};

		#region Res
		private void Start()
		{
			// Passes this window as the sender of HideAllMessageWindowsSC.
			Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
		}

		public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
		{
			base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);

			// The header loads in a coroutine, so the setup below runs without waiting for it.
			this.StartCoroutine(SwitchHeaderImage());
			
			previousLanguage = MarketAndLanguage.GetLanguage();
			if (TranslationManager.instance != null)
			{
				// Subscribed here and removed in OnDestroy; the two must stay paired.
				TranslationManager.instance.m_observerDelegates += OnToggleLanguage;
			}

			// Both requests are independent and may answer in either order; each response calls
			// PlayAnnouncement, which plays whatever the list for the current language holds at
			// that moment.
			InitializeAudio();
			InitializeAudio_Int();
			InitGoToButton();

			EndpointCall();
		}

		protected override void OnDestroy()
		{
			if (TranslationManager.instance != null)
			{
				TranslationManager.instance.m_observerDelegates -= OnToggleLanguage;
			}
			// Sounds are stopped and the pending rollover timer cancelled before the clips are
			// released.
			UnityAudioPlayerController.instance.StopAllSounds();
			if(m_RollOverCoroutine != null)
            {
				StopCoroutine(m_RollOverCoroutine);
            }

			// Rollover clips were preloaded, so each is released by id and its clip object
			// destroyed.
			foreach (var item in m_configs_rollover)
            {
				UnityAudioPlayerController.instance.ReleaseById(item.m_uniqueId);

				if (item.m_clip != null)
				{
					Destroy(item.m_clip);
				}
			}
			m_configs_rollover.Clear();

			foreach (var item in m_configs_rollover_int)
			{
				UnityAudioPlayerController.instance.ReleaseById(item.m_uniqueId);

				if (item.m_clip != null)
				{
					Destroy(item.m_clip);
				}
			}
			m_configs_rollover_int.Clear();

			CleanDynamiteAudioClip();

			// The clip reference is read from the Sound2D before StopSound and ReleaseById, so it
			// can still be destroyed after the release.
			for (int i = 0; i < m_configs_announcement.Count; i++)
			{
				AudioClip _myClip = null;
				if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId) != null)
				{
					_myClip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId).audioClip;
				}
				UnityAudioPlayerController.instance.StopSound(m_configs_announcement[i].m_uniqueId);
				UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement[i].m_uniqueId);

				if (_myClip != null)
				{
					Destroy(_myClip);
				}
			}

			for (int i = 0; i < m_configs_announcement_int.Count; i++)
			{
				AudioClip _myClip = null;
				if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId) != null)
				{
					_myClip = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId).audioClip;
				}
				UnityAudioPlayerController.instance.StopSound(m_configs_announcement_int[i].m_uniqueId);
				UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement_int[i].m_uniqueId);

				if (_myClip != null)
				{
					Destroy(_myClip);
				}
			}

			m_configs_announcement.Clear();
			m_configs_announcement_int.Clear();
			System.GC.Collect();
			base.OnDestroy();
		}

		public override void OnWindowButtonPressed(string buttonName)
		{
			switch (buttonName)
			{
				case CTA_BUTTON_RIGHT:
					// If the rollover clip played during this press, the method returns before the
					// base handler, so the press neither navigates nor reaches base handling.
					if (!m_isRollOverSoundTriggered)
					{
						OnGoToLearningPathButtonClick();
					}
					else
					{
						return;
					}
					break;
				// Close needs no extra work and falls through to the base handler.
				case CLOSE_BUTTON:
					break;
			}
			base.OnWindowButtonPressed(buttonName);
			
		}

		#region Base Window
		public override void HandleNativeBackButtonPressed()
		{
			base.HandleNativeBackButtonPressed();
		}

		public override void OnBlockerPressed()
		{
			base.OnBlockerPressed();
		}
		#endregion

		private void OnGoToLearningPathButtonClick()
		{
			LoadSceneSC loadSceneSC = new LoadSceneSC(SCENE_URL, new Dictionary<string, string>(), false);
			Transmitter.instance.Send(loadSceneSC);
		}

		/// <summary>
		/// Reacts to any delivered LoadSceneSC by announcing that all popups are destroyed, then
		/// closing this window.
		/// </summary>
		public void HandleSC(LoadSceneSC command)
		{
			Transmitter.instance.Send(new AllPopupsDestroyedSC());
			CloseWindow();
		}

		/// <summary>
		/// The header is always reloaded, but audio replays only on a real change; en_US followed
		/// by en_US reloads the image without restarting sound.
		/// </summary>
		public void OnToggleLanguage(Language language)
		{
			this.StartCoroutine(SwitchHeaderImage());
			if(previousLanguage != MarketAndLanguage.GetLanguage())
            {
				previousLanguage = MarketAndLanguage.GetLanguage();

				PlayAnnouncement();
			}
		}

		#endregion

		#region private
		private IEnumerator SwitchHeaderImage()
		{
			if (m_headerTextImage == null)
			{
				// The image lookup is done once and cached for later reloads.
				m_headerTextImage = transform.FindChild(IMAGE_PATH).GetComponent<Image>();
			}

			string device_path = "jar:file://" + Application.dataPath + "!/assets/";
			string filePath = System.IO.Path.Combine(device_path, "locales");
			filePath = System.IO.Path.Combine(filePath, CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetLanguageString());
			filePath = System.IO.Path.Combine(filePath, "Popups/HeaderText_cnlevel_announcements.png");

			Texture2D texture2D = null;

			if (filePath.Contains("://"))
			{
				using (WWW www = new WWW(filePath))
				{
					yield return www;
					// If the download fails, texture2D stays null and the current header is left
					// unchanged.
					if (string.IsNullOrEmpty(www.error))
					{
						texture2D = www.texture;
					}
				}
			}

			if (texture2D != null)
			{
				// The previous sprite and texture are destroyed before being replaced, so repeated
				// language toggles do not pile up textures.
				if (m_headerTextImage != null && m_headerTextImage.sprite != null)
				{
					Destroy(m_headerTextImage.sprite);
				}
				if (m_headerTexture != null)
				{
					Destroy(m_headerTexture);
				}
				m_headerTexture = texture2D;
				m_headerTextImage.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(.5f, .5f));
				m_headerTextImage.gameObject.SetActive(true);
			}
		}

		private void InitializeAudio()
		{
			// Request arguments are the JSON [["LevelAnnouncement_<default language>"]]; the
			// response's m_assets is indexed by that same string.
			string requiredLang = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
			string json = "[[\"" + requiredLang + "\"]]";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["arguments"] = json;
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, parameters, OnReceivedData);
		}

		protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
			string requiredLang = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
			// The map takes each file key to a path that is appended to the CDN root; a missing
			// language or file key throws from the Dictionary indexer.
			Dictionary<string, string> map = response.m_payload.m_assets[requiredLang];

			foreach (string fileName in AUDIO_MAP_ANNOUNCEMENT)
			{
				SoundConfigParamObject psp = new SoundConfigParamObject();
				psp.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + map[fileName];
				// The id is the file key plus the language, such as the WEVE_SEPARATED key
				// followed by "_" and the default language string.
				psp.m_uniqueId = fileName + "_" + MarketAndLanguage.GetDefaultLanguageString();
				psp.m_isPlayOnAwake = false;
				psp.m_groupType = AudioGroupType.CONTENT_AUDIO;
				psp.m_isStreamed = false;
				m_configs_announcement.Add(psp);
			}
			PlayAnnouncement();

			foreach (string fileName in AUDIO_MAP_ROLLOVER)
			{
				SoundConfigParamObject psp = new SoundConfigParamObject();
				psp.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + map[fileName];
				psp.m_uniqueId = fileName + "_" + MarketAndLanguage.GetDefaultLanguageString();
				psp.m_isPlayOnAwake = false;
				psp.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				psp.m_isStreamed = false;
				m_configs_rollover.Add(psp);

				// Rollover clips are preloaded so they can start as soon as the hold delay ends;
				// announcement clips are only handed to PlayPlaylist.
				UnityAudioPlayerController.instance.PreloadSound(psp);
			}
		}

		private void InitializeAudio_Int()
		{
			// Same flow as InitializeAudio, but keyed by the localization language and filling the
			// _int lists.
			string requiredLang = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
			string json = "[[\"" + requiredLang + "\"]]";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters["arguments"] = json;
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, parameters, OnReceivedData_Int);
		}

		protected void OnReceivedData_Int(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
		{
			string requiredLang = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
			Dictionary<string, string> map = response.m_payload.m_assets[requiredLang];

			foreach (string fileName in AUDIO_MAP_ANNOUNCEMENT)
			{
				SoundConfigParamObject psp = new SoundConfigParamObject();
				psp.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + map[fileName];
				psp.m_uniqueId = fileName + "_" + MarketAndLanguage.GetLocalizationLanguageString();
				psp.m_isPlayOnAwake = false;
				psp.m_groupType = AudioGroupType.CONTENT_AUDIO;
				psp.m_isStreamed = false;
				m_configs_announcement_int.Add(psp);
			}
			PlayAnnouncement();

			foreach (string fileName in AUDIO_MAP_ROLLOVER)
			{
				SoundConfigParamObject psp = new SoundConfigParamObject();
				psp.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + map[fileName];
				psp.m_uniqueId = fileName + "_" + MarketAndLanguage.GetLocalizationLanguageString();
				psp.m_isPlayOnAwake = false;
				psp.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
				psp.m_isStreamed = false;
				m_configs_rollover_int.Add(psp);

				UnityAudioPlayerController.instance.PreloadSound(psp);
			}
		}

		protected void PlayAnnouncement()
		{
			// Stops every sound and frees the clips from the previous playlist before starting a
			// new one, so replays after a language change do not overlap.
			UnityAudioPlayerController.instance.StopAllSounds();

			CleanDynamiteAudioClip();
			System.GC.Collect();

			// en_US picks the default-language list; any other language picks the
			// localization-language list.
			if (MarketAndLanguage.GetLanguage() == Language.en_US)
			{
				currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement));
			}
            else
            {
				currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement_int));
			}
		}

		protected void CleanDynamiteAudioClip()
		{
			// Only ids the controller still has a config for are stopped and released; the list is
			// cleared in every case.
			for (int i = 0; i < currentSoundConfigs.Count; i++)
			{
				if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
				{
					AudioClip _myClip = null;
					if (UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId) != null)
					{
						_myClip = UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId).audioClip;
					}
					UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
					UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);

					if (_myClip != null)
					{
						Destroy(_myClip);
					}
				}
			}
			currentSoundConfigs.Clear();
		}

		protected void InitGoToButton()
		{
			// An EventTrigger is added to the call-to-action button: pointer down starts the
			// rollover timer, and pointer up or exit cancels it.
			m_gotoButton = WindowsUtils.FindELAChild<Button>(this.gameObject, CTA_BUTTON_RIGHT);
			if (m_gotoButton != null)
			{
				EventTrigger _trigger = m_gotoButton.gameObject.AddComponent<EventTrigger>();

				EventTrigger.Entry entry_PointerDown = new EventTrigger.Entry();
				entry_PointerDown.eventID = EventTriggerType.PointerDown;
				entry_PointerDown.callback.AddListener((data) => { OnGoToButtonDown((PointerEventData)data); });
				_trigger.triggers.Add(entry_PointerDown);

				EventTrigger.Entry entry_PointerUp = new EventTrigger.Entry();
				entry_PointerUp.eventID = EventTriggerType.PointerUp;
				entry_PointerUp.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
				_trigger.triggers.Add(entry_PointerUp);

				EventTrigger.Entry entry_pointerExit = new EventTrigger.Entry();
				entry_pointerExit.eventID = EventTriggerType.PointerExit;
				// Exit shares the up handler, so dragging off the button also cancels a pending
				// rollover.
				entry_pointerExit.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
				_trigger.triggers.Add(entry_pointerExit);
			}
		}

		protected void OnGoToButtonDown(PointerEventData eventData)
		{
			// Each new press resets the flag, so a previous rollover does not block this press.
			m_isRollOverSoundTriggered = false;
			m_RollOverCoroutine = StartCoroutine(PlayRollOverSound());
		}

		private IEnumerator PlayRollOverSound()
		{
			// The rollover plays only if the press lasts ROLLOVER_TIME (0.5 s); releasing earlier
			// stops this coroutine first.
			yield return new WaitForSeconds(ROLLOVER_TIME);
			// Returns without playing, and leaves the flag false, when the list for the current
			// language is still empty, which avoids indexing [0].
			if ((MarketAndLanguage.GetLanguage() == Language.en_US ? m_configs_rollover : m_configs_rollover_int).Count == 0)
			{
				yield break;
			}
			if (MarketAndLanguage.GetLanguage() == Language.en_US)
			{
				UnityAudioPlayerController.instance.PlaySound(m_configs_rollover[0]);
			}
			else
			{
				UnityAudioPlayerController.instance.PlaySound(m_configs_rollover_int[0]);
			}
			// Stays true until the next pointer down, making OnWindowButtonPressed skip this
			// press.
			m_isRollOverSoundTriggered = true;
			yield return null;
		}

		protected void OnGoToButtonUp(PointerEventData eventData)
		{
			// Stopping before the delay ends means no sound plays and the flag remains false.
			if (m_RollOverCoroutine != null)
			{
				StopCoroutine(m_RollOverCoroutine);
			}
		}
		#endregion

		#region Endpoint Call

		private void EndpointCall()
		{
			// Serialized to the JSON array ["china_level_1",{}] and sent as "arguments" to the
			// popup_response endpoint.
			object[] args =
			{
				"china_level_1",
				new Dictionary<string, object>()
			};
			string arguments = JsonConvert.SerializeObject(args);
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{ "arguments", arguments }
			};

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<System.Object>>(m_rateRespondEndpoint, parameters, OnResponseCalled);
		}

		private void OnResponseCalled(CYDAVIKWebServicesResponse<System.Object> obj)
		{
			Debug.Log("New Level Annoucement: Response from endpoint is: " + JsonConvert.SerializeObject(obj));

			// ValidateSC is sent after logging, whatever the response contains.
			Transmitter.instance.Send(new ValidateSC());
		}
		#endregion
	}
}
