/*
 * Turns a localized audio key plus context into a CDN URL for the current language, falling back
 * to a second language, and passes a copied sound config with that URL to
 * UnityAudioPlayerController. Relative URLs are cached per "context_language" string in
 * m_keyToUrlMaps. A batch request fills that cache once a ResourceEnumerateSC command starts
 * loading a Resources JSON config, and single endpoint requests fill it lazily on misses. Play,
 * preload and playlist calls may wait on the network, while stop, pause and play-by-id only read
 * the cache.
 */
using CYDAVIK.WebServices.V1;
using Core.Localization.LinguaFranca.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.UnityAudio.V1
{
    /**<summary>
     * Mechanism to play Unity Audio localized
     * </summary>*/
    public class UnityAudioPlayerLocalized : MonoBehaviour, ISynapseListener<CYDAVIK.ResourceEnumerate.ResourceEnumerateSC> {

        #region Constants

        /// <summary>
        /// Endpoint name shared by the single-map request and the batch request; both expect an
        /// AssetPathPayload whose assetInfo maps "context_language" keys to key-to-URL maps.
        /// </summary>
        private const string ENDPOINT = "unity_get_assets";
        /// <summary>
        /// Returned by GetLanguage when the chosen Language has no entry in
        /// LanguageToString.languageToString.
        /// </summary>
        private const string FALLBACK_LANGUAGE = "en-US";

        #endregion

        #region Singleton

        private static UnityAudioPlayerLocalized m_instance;

        public static UnityAudioPlayerLocalized instance 
        {
            get { return m_instance; }
        }

        #endregion

        #region Private Props

        /// <summary>
        /// Name of the TextAsset loaded from Resources by LoadInitRequestData; its JSON lists which
        /// contexts to request for each language.
        /// </summary>
        [SerializeField]
        private string m_initKeyToUrlConfigFilename = "LocalizedAudioConfig";

        /// <summary>
        /// Cache keyed by "context_language" (for example "menu_fr-FR"), each value mapping an
        /// audio key to a URL relative to the CDN root. ApiRequestKeyToUrlMap adds entries, and
        /// OnInitRequestSuccess replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_keyToUrlMaps = new Dictionary<string, Dictionary<string, string>>();

        #endregion

        #region Lifecycle, Singleton

        /// <summary>
        /// Keeps one instance: a later copy destroys its own GameObject, and the first survives
        /// scene loads; instance is null until the first Awake runs.
        /// </summary>
        void Awake() {
            if (m_instance != null) {
                Destroy(gameObject);
            } else {
                m_instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        public void HandleSC(CYDAVIK.ResourceEnumerate.ResourceEnumerateSC command)
        {
            // Each command starts a fresh load of the config and one more batch request; nothing
            // stops repeated commands from requesting again.
            StartCoroutine(LoadInitRequestData());
        }

        #endregion

        #region Public API

        public void PreloadSound(SoundConfigParamObject config, System.Action<bool /*wasLoadedCorrectly*/, string /*audioKey*/> wasItLoadedCallback)
        {
            // Invalid input is reported synchronously with a null key, before any lookup.
            if (config == null || string.IsNullOrEmpty(config.m_localizedKey) || string.IsNullOrEmpty(config.m_localizationContext))
            {
                if (wasItLoadedCallback != null)
                {
                    wasItLoadedCallback(false, null);
                }

                return;
            }

            // Runs once GetUrl finishes, and the unique id uses the language that supplied the
            // URL. For example, "greeting" in context "menu" found only in fallback fr-FR becomes
            // "greeting_menu_fr-FR". When no URL was found, the key still carries the fallback
            // language, since that is the last one tried.
            System.Action<string, bool> getUrlCallback = (string url, bool fallbackUsed) => {
                // Combine audioKey
                string combinedAudioKey = CombineFullAudioKey(config.m_localizedKey, config.m_localizationContext, GetLanguage(fallbackUsed));
                
                if (!string.IsNullOrEmpty(url)) 
                {
                    SoundConfigParamObject newConfig = GenerateSoundConfig(config, combinedAudioKey, url);
                    // The controller receives the combined id, so later calls must use that same
                    // id; TryGetFullAudioKey rebuilds it with the same helpers.
                    UnityAudioPlayerController.instance.PreloadSound(newConfig, wasItLoadedCallback);
                } else if (wasItLoadedCallback != null) 
                {
                    wasItLoadedCallback(false, combinedAudioKey);
                }
            };

            GetUrl(config.m_localizedKey, config.m_localizationContext, getUrlCallback);
        }

        public void PlaySound(SoundConfigParamObject config, Sound2D.SoundStartedPlaying startCallback = null, System.Action<bool /*wasPlayedCorrectly*/, string /*audioKey*/> requestCallback = null) 
        { 
            // Same validation and URL resolution as PreloadSound, but the copy is played, and
            // startCallback is only passed on when a URL was found.
            if (config == null || string.IsNullOrEmpty(config.m_localizedKey) || string.IsNullOrEmpty(config.m_localizationContext))
            {
                if(requestCallback != null)
                {
                    requestCallback(false, null);
                }

                return;
            }

            System.Action<string, bool> getUrlCallback = (string url, bool fallbackUsed) => {
                // Combine audioKey
                string combinedAudioKey = CombineFullAudioKey(config.m_localizedKey, config.m_localizationContext, GetLanguage(fallbackUsed));
                
                if (!string.IsNullOrEmpty(url)) 
                {
                    SoundConfigParamObject newConfig = GenerateSoundConfig(config, combinedAudioKey, url);
                    UnityAudioPlayerController.instance.PlaySound(newConfig, startCallback, requestCallback);
                } else if (requestCallback != null) 
                {
                    requestCallback(false, combinedAudioKey);
                }
            };

            GetUrl(config.m_localizedKey, config.m_localizationContext, getUrlCallback);
        }

        public void PlaySoundByUid(string audioKey, string localizationContext, Sound2D.SoundStartedPlaying startCallback = null, System.Action<bool /*wasPlayedCorrectly*/, string /*audioKey*/> requestCallback = null)
        {
            string fullAudioKey;
            // Only the cache is consulted, with no network request, so this fails with a null key
            // until the context's map for the current or fallback language has been cached.
            if(TryGetFullAudioKey(out fullAudioKey, audioKey, localizationContext)) 
            { // audio is available for either language
                UnityAudioPlayerController.instance.PlaySoundById(fullAudioKey, startCallback, requestCallback);

            } else if(requestCallback != null)
            { // audio is not available in any language
                requestCallback(false, null);
            }
        }

        public void PlayPlaylist(SoundConfigParamObject[] configs, System.Action<bool /*wasPlayedCorrectly*/> finishedCallback = null) 
        {
            // A null array fails at once; an empty one still reaches the controller as an empty
            // playlist.
            if (configs == null) 
            {
                if (finishedCallback != null)
                {
                    finishedCallback(false);
                }
                return;
            }

            // Counter to know when all preparation async calls are completed,
            // so the #PlayPlaylist call can be called
            int completions = 0;

            int totalConfigs = configs.Length;

            // Without this return the loop would not run, the completion check would never fire,
            // and the controller would never be called.
            if (totalConfigs == 0)
            {
                UnityAudioPlayerController.instance.PlayPlaylist(new List<SoundConfigParamObject>(), finishedCallback);
                return;
            }
            // Results are stored by original index, so the playlist keeps config order even when
            // URL lookups finish out of order or synchronously from the cache.
            SoundConfigParamObject[] completedConfigs = new SoundConfigParamObject[totalConfigs];

            for(int i = 0; i < totalConfigs; i++) 
            {
                string audioKey = configs[i].m_localizedKey;
                string localizationContext = configs[i].m_localizationContext;

                var config = configs[i];
                // Copied per iteration so each closure captures its own index and config rather
                // than the shared loop variable.
                int playlistIndex = i;

                System.Action<string, bool> getUrlCallback = (string url, bool fallbackUsed) => {
                    // Only add if url was successfully retrieved.
                    if (!string.IsNullOrEmpty(url)) 
                    {
                        // Combine audioKey
                        string combinedAudioKey = CombineFullAudioKey(audioKey, localizationContext, GetLanguage(fallbackUsed));
                        SoundConfigParamObject newConfig = GenerateSoundConfig(config, combinedAudioKey, url);

                        completedConfigs[playlistIndex] = newConfig;
                    }

                    // Failed lookups count too, so one missing URL does not stall the playlist;
                    // its slot simply stays null.
                    completions++;

                    // Fires once, when the last outstanding lookup returns. For example, three
                    // configs where the second has no URL yield a two-item list holding entries 0
                    // and 2 in that order.
                    if (completions == totalConfigs) 
                    {
                        // Remove null entries
                        List<SoundConfigParamObject> modifiedPlaylist = new List<SoundConfigParamObject>();
                        for(int configIndex = 0; configIndex < completedConfigs.Length; configIndex++) 
                        {
                            if (completedConfigs[configIndex] != null) 
                            {
                                modifiedPlaylist.Add(completedConfigs[configIndex]);
                            }
                        }

                        UnityAudioPlayerController.instance.PlayPlaylist(modifiedPlaylist, finishedCallback);
                    }
                };

		        GetUrl(audioKey, localizationContext, getUrlCallback);
            }        
        }

        /// <summary>
        /// Like PauseSound, this silently does nothing if the key is not in the cache for either
        /// language.
        /// </summary>
        public void StopSound(string audioKey, string localizationContext)
        {
            string fullAudioKey;
            if(TryGetFullAudioKey(out fullAudioKey, audioKey, localizationContext)) 
            { // audio is available for either language
                UnityAudioPlayerController.instance.StopSound(fullAudioKey);
            }

        }

        public void PauseSound(string audioKey, string localizationContext)
        {
            string fullAudioKey;
            if(TryGetFullAudioKey(out fullAudioKey, audioKey, localizationContext)) 
            { // audio is available for either language
                UnityAudioPlayerController.instance.PauseSound(fullAudioKey);
            }
        }

        #endregion

        /// <summary>
        /// Resolves a key in two steps: first the map for the current language, then the map for
        /// the fallback language. The callback gets the full CDN URL and whether the fallback map
        /// supplied it, or null with true when neither map has the key. Each step answers
        /// synchronously from the cache or later from the network.
        /// </summary>
        private void GetUrl(string audioKey, string localizationContext, System.Action<string /*url*/, bool /*fallbackUsed*/> callback) 
        {

                // Two-step fallback
                System.Action<Dictionary<string, string>> fallbackCallback = (Dictionary<string, string> map) => 
                {
                    // Found audio key was found, early return
                    string fallbackUrl;
                    // A hit in the fallback map: the URL goes out with fallbackUsed true, so
                    // callers build the id with the fallback language.
                    if (map != null && map.TryGetValue(audioKey, out fallbackUrl)) 
                    {
                        if (callback != null)  // irrelevant check but resharper warns of dereference
                        {
                            fallbackUrl = ConcatenateFullUrl(fallbackUrl);
                            callback(fallbackUrl, true);
                        }

                        return;
                    }

                    // Request map from network failed or key not found
                    if (callback != null) // irrelevant check but resharper warns of dereference
                    {
                        callback(null, true);
                    }
                };

                System.Action<Dictionary<string, string>> getKeyToUrlMapCallback = (Dictionary<string, string> map) => 
                {
                    // First try in current context
                    string result;
                    // A failed request for the current-language map is treated as a miss, so the
                    // fallback map is still tried.
                    if(map != null && map.TryGetValue(audioKey, out result))
                    {
                        if (callback != null) // irrelevant check but resharper warns of dereference
                        {
                            result = ConcatenateFullUrl(result);                          
                            callback(result, false);
                        }

                        return;
                    }

                    // Key not found; try in fallback language.
                    GetKeyToUrlMap(localizationContext, GetLanguage(true), fallbackCallback);
                };

                // Always get language from LingaFranca            
                GetKeyToUrlMap(localizationContext, GetLanguage(false), getKeyToUrlMapCallback);
        }

        /// <summary>
        /// Relative paths from the maps are prefixed with the domain WebServicesWrapper returns for
        /// "cdn_content_root_url". This is plain concatenation, so any separator must come from one
        /// of the two parts.
        /// </summary>
        private string ConcatenateFullUrl(string partialUrl) 
        {
            return WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + partialUrl;
        }

        private void GetKeyToUrlMap(string localizationContext, string language, System.Action<Dictionary<string, string> /*url*/> callback) 
        {
            // Combine context and language to make key.
            string key = CombineContextAndLanguage(localizationContext, language);

            // Get data out of cache
            Dictionary<string, string> urlMap;
            // A cache hit calls back synchronously, within the caller's frame; a miss goes to the
            // network and calls back later. Failed requests store nothing, so the next lookup of
            // that key asks again.
            if(m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(key, out urlMap)) 
            {
                // Return map if cache found
                if (callback != null) 
                {
                    callback(urlMap);
                }

                return; 
            }

            // Else, request remotely
            ApiRequestKeyToUrlMap(key, callback);        
        }

        private void ApiRequestKeyToUrlMap(string key, System.Action<Dictionary<string, string>> callback) 
        {
            // The endpoint takes a nested array of keys as one string, here holding a single key:
            // "menu_fr-FR" becomes [["menu_fr-FR"]].
            Dictionary<string, string> data = new Dictionary<string, string> 
            {
                { "arguments", string.Format("[[\"{0}\"]]", key)}
            };

            System.Action<CYDAVIKWebServicesResponse<AssetPathPayload>> successCallback = 
                (CYDAVIKWebServicesResponse<AssetPathPayload> response) => {
                    // Success needs the response flag, a payload with its assetInfo, and a
                    // non-null map under the requested key; anything short of that reaches
                    // callback as null, like a transport failure.
                    if (response != null && response.m_success && response.m_payload != null && response.m_payload.assetInfo != null) 
                    {
                        // Get language map for specified a specified context
                        Dictionary<string, string> map;
                        if(response.m_payload.assetInfo.TryGetValue(key, out map) && map != null) 
                        {
                            // Save in cache
                            if(!m_keyToUrlMaps.ContainsKey(key)) 
                            {
                                m_keyToUrlMaps.Add(key, map);
                            }

                            callback(map);
                            return;
                        }
                    }

                    callback(null);
                };

            System.Action failureCallback = () => {
                callback(null);
            };

            // The same failure handler is passed for both failure parameters, so either kind of
            // failure reports a null map.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>(ENDPOINT, data, successCallback, failureCallback, failureCallback);
        }

        /**<summary>
         * It loads an init configuration 
         * </summary>*/
        private IEnumerator LoadInitRequestData() 
        {
            // Load config containing data on what contexts + languages must be loaded at load time
            ResourceRequest request = Resources.LoadAsync<TextAsset>(m_initKeyToUrlConfigFilename);
            
            // Waits for the asynchronous Resources load; a missing asset, empty text or JSON that
            // fails to parse ends the coroutine without any request.
            yield return request;
            
            if (request.isDone && request.asset != null)
            {
                TextAsset text = request.asset as TextAsset;

                if (text != null)
                {
                    if(!string.IsNullOrEmpty(text.text))
                    {
                        // languagesWithContext: { <language> : [ <context1>, <context2>, ...], ...} 
                        Dictionary<string, string[]> data = null;
                        try
                        {
                            // Expected shape is language to an array of contexts, for example
                            // {"fr-FR": ["menu", "tutorial"]}.
                            data = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(text.text);
                        }
                        catch (Exception e)
                        {
                            data = null;
                            Debug.LogException(e);
                        }
                        
                        if(data != null)
                        {
                            ApiRequestInitKeyToUrlMaps(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one batch request for every context of every language in the config, skipping
        /// null arrays and empty context names, and hands the response to OnInitRequestSuccess.
        /// </summary>
        private void ApiRequestInitKeyToUrlMaps(Dictionary<string, string[]> languagesWithContexts) 
        {
            //1) Build argument data: copy all combined context strings into a list
            List<string> combinedContextStrings = new List<string>();
            foreach (KeyValuePair<string, string[]> a in languagesWithContexts) 
            {
                if (a.Value != null) 
                {
                    for (int i = 0; i < a.Value.Length; i++) {
                        if (!string.IsNullOrEmpty(a.Value[i])) 
                        {
                             string combinedContext = CombineContextAndLanguage(a.Value[i], a.Key);
                             combinedContextStrings.Add(combinedContext);
                        }
                    }
                }
            }

            // This return also guarantees that the trailing-comma removal below has a character to
            // remove.
            if (combinedContextStrings.Count == 0) 
            {
                return; // early return if no data
            }

            // 2) Construct arguments data param
            StringBuilder arguments = new StringBuilder();

            // 2.1) Contact all combined context strings
            for (int i = 0; i < combinedContextStrings.Count; i++) 
            {
                // Continuing the example, this yields "menu_fr-FR","tutorial_fr-FR", and the steps
                // below trim the last comma and wrap the result as
                // [["menu_fr-FR","tutorial_fr-FR"]].
                arguments.AppendFormat("\"{0}\",", combinedContextStrings[i]);
            }
            // Remove last comma
            arguments.Remove(arguments.Length - 1, 1);

            // 2.2) Format data param correctly: { "arguments", "[[\"LINE_CAR/tv_show_en-US\",...]]" }
            arguments.Insert(0, "[["); // Add brackets array
            arguments.Append("]]");                        

            
            Dictionary<string, string> data = new Dictionary<string, string> {
                { "arguments", arguments.ToString()}
            };

            // 3) Request language maps
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>(ENDPOINT, data, OnInitRequestSuccess, OnInitRequestFailure);
        }
            
        private void OnInitRequestSuccess(CYDAVIKWebServicesResponse<AssetPathPayload> response) {
            // 4) Init local map with response.
            if (response != null && response.m_success && response.m_payload != null && response.m_payload.assetInfo != null)
            {
                // Replaces the whole cache with the response rather than merging, so maps cached
                // earlier by single requests are dropped unless the response contains them again.
                m_keyToUrlMaps = response.m_payload.assetInfo;
            }
            else
            {
                Debug.LogError("UnityAudioPlayerLocalized.OnInitRequestFailure");
            }
        }

        private void OnInitRequestFailure() {
            Debug.LogError("UnityAudioPlayerLocalized.OnInitRequestSuccess error");
        }

        #region String Manipulation/Helpers

        private static SoundConfigParamObject GenerateSoundConfig(SoundConfigParamObject toCopy, string uid, string url)
        {
            // The id and clip path are set on the object returned by Copy(), and that object is
            // what goes to the controller.
            SoundConfigParamObject newConfig = toCopy.Copy();
            newConfig.m_uniqueId = uid;
            newConfig.m_pathToClip = url;

            return newConfig;
        }

        // combine context + language: "car_show_en-US"
        private static string CombineContextAndLanguage(string context, string language)
        {
            return string.Format("{0}_{1}", context, language);
        }

        // combine audio id + context + language: "id_car_show_en-US"
        private static string CombineFullAudioKey(string audioId, string context, string language)
        {
            // For example, "greeting", "menu" and "fr-FR" give "greeting_menu_fr-FR". The context
            // part matches the cache key, so TryGetFullAudioKey rebuilds exactly the ids that Play
            // and Preload assign.
            return string.Format("{0}_{1}", audioId, CombineContextAndLanguage(context, language));
        }

        /// <summary>
        /// The primary language is the localized one when TranslationManager reports isLocalized,
        /// otherwise the default one; the fallback is the other of the two. If both resolve to the
        /// same string, the fallback lookup repeats the first.
        /// </summary>
        private string GetLanguage(bool useFallback) {
            Language language;
            if (useFallback) 
            {
                if (TranslationManager.instance.isLocalized)
                {
                    language = TranslationManager.instance.defaultLanguage;
                } else {
                    language = TranslationManager.instance.localizedLanguage;
                }
            } else {
                if (TranslationManager.instance.isLocalized)
                {
                    language = TranslationManager.instance.localizedLanguage;
                } else {
                    language = TranslationManager.instance.defaultLanguage;
                }
            }

            string result;
            // Any Language without a string form becomes "en-US", for the primary and the fallback
            // alike.
            if (LanguageToString.languageToString.TryGetValue(language, out result))
            {
                return result;
            }

            return FALLBACK_LANGUAGE;

        }

        /// <summary>
        /// A cache-only version of GetUrl's two-step order. It returns the combined id for the
        /// first language whose cached map holds audioId, or false with a null id, and never starts
        /// a request.
        /// </summary>
        private bool TryGetFullAudioKey(out string result, string audioId, string context)
        {
            string combinedLanguageId = CombineContextAndLanguage(context, GetLanguage(false));

            Dictionary<string, string> map = null;

            // search in current language scope
            if(m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(combinedLanguageId, out map) &&
                map.ContainsKey(audioId))
            {
                result = CombineFullAudioKey(audioId, context, GetLanguage(false));

                return true;
            }

            // search in fallback language scope
            combinedLanguageId = CombineContextAndLanguage(context, GetLanguage(true));

            map = null;
            if(m_keyToUrlMaps != null && m_keyToUrlMaps.TryGetValue(combinedLanguageId, out map) &&
                map.ContainsKey(audioId))
            {

                result = CombineFullAudioKey(audioId, context, GetLanguage(true));

                return true;
            }

            result = null;

            return false;
        }

        #endregion

    }        
}
