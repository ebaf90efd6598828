/*
 * Shows a level-announcement popup that plays two narrated clips, loads a localized header image
 * and can send the user to the certifications scene. On init it starts the header load and
 * subscribes to language changes. It then makes two asset requests, one for the default language
 * and one for the localization language, and each callback fills its own clip lists and restarts
 * the announcement. Finally it wires press-and-hold handling on the call-to-action button and
 * posts a popup response. The rollover flag set by the hold timer decides whether a later click
 * navigates or keeps the window open. OnDestroy stops and releases the sounds this window
 * registered and destroys their clips.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// As a LoadSceneSC listener, this window reacts to scene loads through HandleSC, which
    /// announces that all popups are destroyed and then closes this window.
    /// </summary>
    public class NewLevelAnnouncement_Certified : ELAWindow, ISynapseListener<LoadSceneSC>
    {

        /// <summary>
        /// Scene path sent in the LoadSceneSC built when the call-to-action is clicked.
        /// </summary>
        public static string SCENE_URL = "/html5/abc/mypictures?action=certs";
        /// <summary>
        /// Endpoint that EndpointCall posts to; its reply leads to a ValidateSC being sent.
        /// </summary>
        private const string m_rateRespondEndpoint = "popup_response";

        /// <summary>
        /// Path, relative to this window's transform, of the Image that shows the localized header
        /// text.
        /// </summary>
        private const string IMAGE_PATH = "Content/UIPanel/PopupContent/Header/Image";
        private Image m_headerTextImage;
        /// <summary>
        /// Kept so the previous texture can be destroyed when SwitchHeaderImage loads a
        /// replacement.
        /// </summary>
        private Texture2D m_headerTexture;
        private Button m_gotoButton;
        
        /// <summary>
        /// Labels looked up in the asset dictionary returned for a LevelAnnouncement_ request; each
        /// label also prefixes the unique id of its sound.
        /// </summary>
        private const string WEVE_SEPARATED = "weve_separated_the_often";
        private const string YOUVE_FINISHED = "youve_finished_a_l";
        private const string GO_TO_THE_CERTIFICATION = "go_to_my_certifica";

        private string GET_ASSETS_ENDPOINT = "unity_get_assets";

        /// <summary>
        /// Filled from the default-language asset response; the _int lists come from the
        /// localization-language response. Announcement lists are played as playlists, while
        /// rollover lists are only preloaded and only their first entry is ever played.
        /// </summary>
        private List<SoundConfigParamObject> m_configs_announcement = new List<SoundConfigParamObject>();
        private List<SoundConfigParamObject> m_configs_announcement_int = new List<SoundConfigParamObject>();
        private List<SoundConfigParamObject> m_configs_rollover = new List<SoundConfigParamObject>();
        private List<SoundConfigParamObject> m_configs_rollover_int = new List<SoundConfigParamObject>();

        /// <summary>
        /// Configs returned by PlayPlaylist. PlayAnnouncement appends to this list, so it must call
        /// CleanDynamiteAudioClip first to stop, release and empty the previous entries.
        /// </summary>
        private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
        /// <summary>
        /// Last language seen, so OnToggleLanguage restarts narration only when the language
        /// actually changed.
        /// </summary>
        private Language previousLanguage = Language.en_US;

        /// <summary>
        /// Becomes true once the hold timer has played the rollover clip; while true, a click on
        /// the call-to-action leaves the window open instead of navigating.
        /// </summary>
        private bool m_isRollOverSoundTriggered = false;
        /// <summary>
        /// Holding this so we can stop it in case of early cancel. 
        /// </summary>
        private Coroutine m_RollOverCoroutine;
        /// <summary>
        /// How much to wait before triggering the rollover. 
        /// </summary>
        private float ROLLOVER_TIME = 0.5f;

        /// <summary>
        /// List order is playlist order: the separated clip plays before the finished clip.
        /// </summary>
        private readonly List<string> AUDIO_MAP_ANNOUNCEMENT = new List<string>
        {
            WEVE_SEPARATED,
            YOUVE_FINISHED,
        };

        /// <summary>
        /// Only index 0 of the resulting rollover list is played.
        /// </summary>
        private readonly List<string> AUDIO_MAP_ROLLOVER = new List<string>
        {
            GO_TO_THE_CERTIFICATION,
        };

        private void Start()
        {
            // Asks other message windows to hide, passing this window along with the command.
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);

            // Runs as a coroutine, so the header can appear after the window is already shown.
            StartCoroutine(SwitchHeaderImage());
            previousLanguage = MarketAndLanguage.GetLanguage();

            if (TranslationManager.instance != null)
            {
                // This subscription must be undone in OnDestroy, or the translation manager would
                // keep calling into a destroyed window.
                TranslationManager.instance.m_observerDelegates += OnToggleLanguage;
            }

            // Two independent requests whose replies can arrive in either order; each reply starts
            // the announcement with whatever clips are loaded by then.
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
            // Stopping everything first means no sound is still using a clip when the loops below
            // destroy it.
            UnityAudioPlayerController.instance.StopAllSounds(false);

            if (m_RollOverCoroutine != null)
            {
                StopCoroutine(m_RollOverCoroutine);
            }

            // Rollover configs were only preloaded, so each id is released and the config's own
            // clip is destroyed; there is no playing sound to stop.
            foreach (SoundConfigParamObject config in m_configs_rollover)
            {
                UnityAudioPlayerController.instance.ReleaseById(config.m_uniqueId);
                if (config.m_clip != null)
                {
                    Destroy(config.m_clip);
                }
            }
            m_configs_rollover.Clear();

            foreach (SoundConfigParamObject config in m_configs_rollover_int)
            {
                UnityAudioPlayerController.instance.ReleaseById(config.m_uniqueId);
                if (config.m_clip != null)
                {
                    Destroy(config.m_clip);
                }
            }
            m_configs_rollover_int.Clear();

            // Cleans up whatever PlayAnnouncement started before the announcement configs
            // themselves are released below.
            CleanDynamiteAudioClip();

            for (int i = 0; i < m_configs_announcement.Count; i++)
            {
                AudioClip clipAnnouncement = null;
                // The clip is fetched before StopSound and ReleaseById so it can still be
                // destroyed after the controller has let go of the id.
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId) != null)
                {
                    clipAnnouncement = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement[i].m_uniqueId).audioClip;
                }

                UnityAudioPlayerController.instance.StopSound(m_configs_announcement[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement[i].m_uniqueId);

                if (clipAnnouncement != null)
                {
                    Destroy(clipAnnouncement);
                }
            }

            for (int i = 0; i < m_configs_announcement_int.Count; i++)
            {
                AudioClip clipAnnouncement = null;
                if (UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId) != null)
                {
                    clipAnnouncement = UnityAudioPlayerController.instance.GetSound2D(m_configs_announcement_int[i].m_uniqueId).audioClip;
                }

                UnityAudioPlayerController.instance.StopSound(m_configs_announcement_int[i].m_uniqueId);
                UnityAudioPlayerController.instance.ReleaseById(m_configs_announcement_int[i].m_uniqueId);

                if (clipAnnouncement != null)
                {
                    Destroy(clipAnnouncement);
                }
            }
            m_configs_announcement.Clear();
            m_configs_announcement_int.Clear();

            // Forces a collection after the clips above have been destroyed.
            GC.Collect();
            base.OnDestroy();
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "CTAButtonRight":
                    // A hold of at least ROLLOVER_TIME has played the rollover clip and set the
                    // flag, so this click is swallowed and the base handler is skipped, keeping
                    // the window up. A shorter tap leaves the flag false and navigates.
                    if (!m_isRollOverSoundTriggered)
                    {
                        OnGoToCertificationButtonClick();
                    }
                    else
                    {
                        // Do not close the window if it's roll-over. 
                        return;
                    }
                    break;
                // Needs no extra work here and goes straight to the base handler.
                case "CloseButton":
                    break;
            }

            base.OnWindowButtonPressed(buttonName);
        }

        public override void HandleNativeBackButtonPressed()
        {
            base.HandleNativeBackButtonPressed();
        }

        public override void OnBlockerPressed()
        {
            base.OnBlockerPressed();
        }

        private void OnGoToCertificationButtonClick()
        {
            // Sends the scene path with an empty parameter dictionary and false as the third
            // argument.
            LoadSceneSC sceneSC = new LoadSceneSC(SCENE_URL, new Dictionary<string, string>(), false);
            Transmitter.instance.Send(sceneSC);
        }

        public void HandleSC(LoadSceneSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindow();
        }

        public void OnToggleLanguage(Language language)
        {
            // The header reloads on every toggle, even when the language is unchanged.
            StartCoroutine(SwitchHeaderImage());

            // Compares against the current language from MarketAndLanguage rather than the
            // argument, so toggling to the same language does not restart the narration.
            if (previousLanguage != MarketAndLanguage.GetLanguage())
            {
                previousLanguage = MarketAndLanguage.GetLanguage();
                PlayAnnouncement();
            }
        }

        private IEnumerator SwitchHeaderImage()
        {
            if (m_headerTextImage == null)
            {
                m_headerTextImage = transform.FindChild(IMAGE_PATH).GetComponent<Image>();
            }

            // Points into the application's jar archive: dataPath, then !/assets/locales/<language
            // string>/Popups/HeaderText_cnlevel_announcements2.png.
            string device_path = "jar:file://" + Application.dataPath + "!/assets/";
            string filePath = Path.Combine(device_path, "locales");
            filePath = Path.Combine(filePath, MarketAndLanguage.GetLanguageString());
            filePath = Path.Combine(filePath, "Popups/HeaderText_cnlevel_announcements2.png");

            Texture2D textureToUse = null;

            if (filePath.Contains("://"))
            {
                using (WWW www = new WWW(filePath))
                {
                    yield return www;
                    // On a load error textureToUse stays null, and the header currently shown is
                    // left unchanged.
                    if (string.IsNullOrEmpty(www.error))
                    {
                        textureToUse = www.texture;
                    }
                }
            }

            if (textureToUse != null)
            {
                // The old sprite and texture are destroyed before they are replaced, so repeated
                // language toggles do not pile up objects.
                if (m_headerTextImage != null && m_headerTextImage.sprite != null)
                {
                    Destroy(m_headerTextImage.sprite);
                }
                if (m_headerTexture != null)
                {
                    Destroy(m_headerTexture);
                }
                m_headerTexture = textureToUse;
                // The sprite covers the whole texture and has a centred pivot.
                m_headerTextImage.sprite = Sprite.Create(textureToUse, new Rect(0, 0, textureToUse.width, textureToUse.height), new Vector2(0.5f, 0.5f));
                m_headerTextImage.gameObject.SetActive(true);
            }
        }

        private void InitializeAudio()
        {
            // Example: a default language string "xx" gives the key LevelAnnouncement_xx and the
            // arguments [["LevelAnnouncement_xx"]].
            string englishClipKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
            string arguments = "[[\"" + englishClipKey + "\"]]";
            Dictionary<string, string> endpointObj = new Dictionary<string, string>();
            endpointObj["arguments"] = arguments;
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, endpointObj, OnReceivedData);
        }

        protected void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            string englishClipKey = "LevelAnnouncement_" + MarketAndLanguage.GetDefaultLanguageString();
            // Maps each clip label to a path relative to the CDN root. If a label is missing,
            // dict[...] throws KeyNotFoundException, and no configs after that point are built.
            Dictionary<string, string> dict = response.m_payload.m_assets[englishClipKey];
            string eachAudioLabel;

            foreach (var eachClip in AUDIO_MAP_ANNOUNCEMENT)
            {
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();

                eachAudioLabel = eachClip;
                // The full clip URL is the CDN content root followed by the relative path from the
                // response.
                soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + dict[eachAudioLabel];
                // Example: the label youve_finished_a_l with language "xx" gives the id
                // youve_finished_a_l_xx, so default and localization configs get different ids
                // whenever the two language strings differ.
                soundConfigParamObject.m_uniqueId = eachAudioLabel + "_" + MarketAndLanguage.GetDefaultLanguageString();
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigParamObject.m_isStreamed = false;

                m_configs_announcement.Add(soundConfigParamObject);
            }

            // Called before the rollover configs are built, so narration starts without waiting
            // for the rollover preload.
            PlayAnnouncement();

            foreach (var eachClip in AUDIO_MAP_ROLLOVER)
            {
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();

                eachAudioLabel = eachClip;
                soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + dict[eachAudioLabel];
                soundConfigParamObject.m_uniqueId = eachAudioLabel + "_" + MarketAndLanguage.GetDefaultLanguageString();
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfigParamObject.m_isStreamed = false;

                m_configs_rollover.Add(soundConfigParamObject);
                // Only preloaded here; PlayRollOverSound plays it after a long press.
                UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);
            }
        }

        private void InitializeAudio_Int()
        {
            // Same flow as InitializeAudio, but keyed by the localization language string, and the
            // reply goes to OnReceivedData_Int.
            string englishClipKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
            string arguments = "[[\"" + englishClipKey + "\"]]";
            Dictionary<string, string> endpointObj = new Dictionary<string, string>();
            endpointObj["arguments"] = arguments;
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, endpointObj, OnReceivedData_Int);
        }

        /// <summary>
        /// Mirrors OnReceivedData, but fills the _int lists and builds ids with the localization
        /// language string.
        /// </summary>
        protected void OnReceivedData_Int(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            string englishClipKey = "LevelAnnouncement_" + MarketAndLanguage.GetLocalizationLanguageString();
            Dictionary<string, string> dict = response.m_payload.m_assets[englishClipKey];
            string eachAudioLabel;

            foreach (var eachClip in AUDIO_MAP_ANNOUNCEMENT)
            {
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();

                eachAudioLabel = eachClip;
                soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + dict[eachAudioLabel];
                soundConfigParamObject.m_uniqueId = eachAudioLabel + "_" + MarketAndLanguage.GetLocalizationLanguageString();
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigParamObject.m_isStreamed = false;

                m_configs_announcement_int.Add(soundConfigParamObject);
            }

            // If this reply arrives second, this call stops and restarts whatever the first reply
            // started.
            PlayAnnouncement();

            foreach (var eachClip in AUDIO_MAP_ROLLOVER)
            {
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();

                eachAudioLabel = eachClip;
                soundConfigParamObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + dict[eachAudioLabel];
                soundConfigParamObject.m_uniqueId = eachAudioLabel + "_" + MarketAndLanguage.GetLocalizationLanguageString();
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                soundConfigParamObject.m_isStreamed = false;

                m_configs_rollover_int.Add(soundConfigParamObject);
                UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);
            }
        }

        protected void PlayAnnouncement()
        {
            // Stops all sounds and destroys the previous playlist's clips, so a replay after a
            // language change does not overlap the earlier narration.
            UnityAudioPlayerController.instance.StopAllSounds(false);
            CleanDynamiteAudioClip();
            GC.Collect();

            // en_US plays the default-language clips and any other language plays the
            // localization-language clips. If the matching reply has not arrived yet, that list is
            // still empty at this point.
            if (MarketAndLanguage.GetLanguage() == Language.en_US)
            {
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement, null, true));
            } else {
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs_announcement_int, null, true));
            }
        }

        protected void CleanDynamiteAudioClip()
        {
            for (int i = 0; i < currentSoundConfigs.Count; i++)
            {
                // Ids the controller no longer has a config for are skipped, but they are still
                // dropped from the list by the Clear below.
                if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                {
                    // Get a reference to the AudioClip before we stop and release the sound and config. 
                    AudioClip clip = null;
                    if (UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId) != null)
                    {
                        clip = UnityAudioPlayerController.instance.GetSound2D(currentSoundConfigs[i].m_uniqueId).audioClip;
                    }

                    UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                    UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
                    if (clip != null)
                    {
                        Destroy(clip);
                    }
                }
            }

            currentSoundConfigs.Clear();
        }

        protected void InitGoToButton()
        {
            // Uses the same button name that OnWindowButtonPressed treats as the call-to-action.
            m_gotoButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CTAButtonRight");

            // Set audio here play with a delay. 
            if (m_gotoButton != null)
            {
                // PointerDown starts the hold timer, and PointerUp and PointerExit both cancel it,
                // so dragging off the button before ROLLOVER_TIME also stops the rollover clip
                // from playing.
                EventTrigger trigger = m_gotoButton.gameObject.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { OnGoToButtonDown((PointerEventData)data); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerUp;
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((data) => { OnGoToButtonUp((PointerEventData)data); });
                trigger.triggers.Add(entry);
            }
        }
        protected void OnGoToButtonDown(PointerEventData eventData)
        {
            // Each new press clears the flag, so an earlier hold does not block this press's
            // click.
            m_isRollOverSoundTriggered = false;

            m_RollOverCoroutine = StartCoroutine(PlayRollOverSound());
        }

        private IEnumerator PlayRollOverSound()
        {
            // Example: if the button is released at 0.3 s, OnGoToButtonUp stops this coroutine and
            // the flag stays false. If it is held to 0.6 s, the clip plays and the flag becomes
            // true.
            yield return new WaitForSeconds(ROLLOVER_TIME);
            // The list for the current language is empty until its asset reply arrives; in that
            // case the flag stays false and the click still navigates.
            if ((MarketAndLanguage.GetLanguage() == Language.en_US ? m_configs_rollover : m_configs_rollover_int).Count == 0)
            {
                yield break;
            }
            if (MarketAndLanguage.GetLanguage() == Language.en_US)
            {
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover[0]);
            } else {
                UnityAudioPlayerController.instance.PlaySound(m_configs_rollover_int[0]);
            }

            m_isRollOverSoundTriggered = true;
            yield return null;
        }

        protected void OnGoToButtonUp(PointerEventData eventData)
        {
            if (m_RollOverCoroutine != null)
            {
                // Only the timer is stopped: a rollover clip already playing keeps playing, and
                // the flag stays true.
                StopCoroutine(m_RollOverCoroutine);
            }
        }

        private void EndpointCall()
        {
            // Serialised as ["china_level_2",{}] and sent as the arguments field.
            object[] arguments = { "china_level_2", new Dictionary<string, object>() };
            string jsonString = JsonConvert.SerializeObject(arguments);
            Dictionary<string, string> payload = new Dictionary<string, string>()
            {
                { "arguments", jsonString },
            };

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<System.Object>>(m_rateRespondEndpoint, payload, OnResponseCalled);
        }

        private void OnResponseCalled(CYDAVIKWebServicesResponse<System.Object> obj)
        {
            Debug.Log("New Level Annoucement Certification: Response from endpoint is: " + JsonConvert.SerializeObject(obj));
            // Sent as soon as any reply arrives, whatever its content.
            Transmitter.instance.Send(new ValidateSC());

        }
    }
}
