/*
 * Fetches and holds the content a book player needs: the book and glossary asset bundles, the UI
 * prefabs, a book description and its narration audio. LoadBundle and LoadGlossaryBundle ask a web
 * service for a bundle manifest, point it at the CDN and pass it to BundleLoadTool, which fills
 * the book or glossary bundle field. The LoadUIBundles family pulls named prefabs from storage
 * into static prefab registries and reports completion through those registries. GetBookJson
 * converts a BookPayload into a JsonBook, and GetAudioClip preloads streamed audio while tracking
 * download progress in the current AudioInfo. One component acts as the shared instance: Awake
 * registers it, and OnDestroy unloads both bundles and the audio, then clears it. GetTexture reads
 * from the book bundle, so it returns nothing until LoadBundle has succeeded.
 */
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.Bundles.V2;
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.Glossary.V1.Core;
using System.Linq;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.Assets.V2;
using UnityEngine;
namespace CYDAVIK.BookPlayer.V1.AssetBundle
{

	public class BookContentManager : MonoBehaviour
	{
		/// <summary>
		/// Name given to the GameObject that Create builds.
		/// </summary>
		private const string INSTANCE_NAME = "BookContentManager";
        /// <summary>
        /// Endpoint name that both LoadBundle and LoadGlossaryBundle pass to
        /// ApiRequestWithEndpoint.
        /// </summary>
        private const string GET_BUNDLES = "unity_get_bundles";
        /// <summary>
        /// Prefixed to the cid to form the bundle key, for example cid "42" gives "Book_42". The
        /// same string also indexes the response's bundle info and bundle paths.
        /// </summary>
        private const string BOOK_PREFIX = "Book_";
        /// <summary>
        /// Glossary counterpart of BOOK_PREFIX, so cid "42" gives "Glossary_42".
        /// </summary>
        private const string GLOSSARY_PREFIX = "Glossary_";
        /// <summary>
        /// Bundle that LoadUIBundle pulls every main UI prefab from.
        /// </summary>
        private const string UI_BUNDLE_NAME = "BookPlayerUI";

		public delegate void OnLoadSuccess ();
		private OnLoadSuccess m_onLoeadedBookJsonCallback = null;

		/// <summary>
		/// Handed the AudioInfo built by GetAudioClip once the controller has assigned its Id.
		/// </summary>
		public delegate void OnLoadedAudio (AudioInfo p_bookData);
		private OnLoadedAudio m_onLoadedAudio = null;
        
		/// <summary>
		/// GetBookJson calls this synchronously, before it returns.
		/// </summary>
		public delegate void OnLoadedBookJson (JsonBook p_bookData);
		public delegate void OnLoadedTexture (Texture p_texture);

		private OnLoadedTexture m_onLoadedTexture = null;

        private bool m_hasGlossary = false;
        private string m_jsonUrl;
        private string m_bundleUrl;
        private string m_currentBookPackage;
        /// <summary>
        /// Both LoadBundle and LoadGlossaryBundle overwrite this, so it holds the cid of whichever
        /// call came last.
        /// </summary>
        private string m_cid = null;

		#region public methods
		/// <summary>
		/// Gets the instance.If the instance does not exist ,creates a new game object of 
		/// this class type and attaches it to the component.
		/// </summary>
		/// <returns>The instance.</returns>
		public static BookContentManager Create ()
		{
			// AddComponent runs Awake on the new active object, and Awake sets instance. A later
			// Create call therefore returns this component rather than building another.
			if (instance == null) {
				GameObject g = new GameObject ();
				g.name = INSTANCE_NAME;
				g.AddComponent<BookContentManager> ();
				return (g.GetComponent<BookContentManager> ());
			} else {
				return (instance);
			}
		}

        /// <summary>
        /// Reset to zero by GetAudioClip and raised by UpdateDownloadProgress as the stream
        /// downloads.
        /// </summary>
        private float m_currentAudioDownloadProgress = 0;

        /// <summary>
        /// Set by Awake and cleared by OnDestroy. If several components wake, the last one is
        /// stored.
        /// </summary>
        public static BookContentManager instance { get; private set; }

        public float CurrentAudioDownloadProgress
        {
            get
            {
                return m_currentAudioDownloadProgress;
            }
            private set { m_currentAudioDownloadProgress = value; }
        }

        /// <summary>
        /// Wraps the same field that LoadBundle fills and UnloadBundle clears, so assigning it here
        /// also changes what GetTexture reads and what UnloadBundle releases.
        /// </summary>
        public UnityEngine.AssetBundle BookBundle
        {
            get { return m_bundle; }
            set { m_bundle = value; }
        }

        /// <summary>
        /// Wraps the field that LoadGlossaryBundle fills and UnloadGlossaryBundle releases.
        /// </summary>
        public UnityEngine.AssetBundle GlossaryBundle
        {
            get { return m_glossaryBundle; }
            set { m_glossaryBundle = value; }
        }
		#endregion

		/// <summary>
		/// Replaced by each GetAudioClip call. UpdateDownloadProgress and UnloadAudio act on
		/// whichever AudioInfo is stored here.
		/// </summary>
		private AudioInfo m_currentAudio = null;
        private UnityEngine.AssetBundle m_bundle = null;
        private UnityEngine.AssetBundle m_glossaryBundle = null;

        #region MonoBehaviour methods
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Coroutine, so it must be started with StartCoroutine. It yields until the WWW request
        /// finishes, then passes the resulting bundle to the callback.
        /// </summary>
        private IEnumerator DownloadAssetBundle(string p_url, Action<UnityEngine.AssetBundle> p_callback)
        {
            WWW www = new WWW(p_url);
            yield return www;
            p_callback(www.assetBundle);
        }
        #endregion BundleDownload
        #region Cassandra Loading Methods
        /// <summary>
        /// Loads the bundle.
        /// </summary>
        /// <param name="p_cid">Bundle Cid</param>
        /// <param name="p_callback">Callback when finished loading</param>
        public void LoadBundle(string p_cid,OnLoadSuccess p_callback)
        {
            m_cid = p_cid;

            Dictionary<string, string> fields = new Dictionary<string, string>();
           
            string bookCid = BOOK_PREFIX + m_cid;
            string platform = BookUtils.GetPlatformForAPI();

            // Arguments are a JSON array holding a one-element list of bundle requests, followed
            // by a 2. For cid "42" the bundle_key is "Book_42", and the platform comes from
            // BookUtils.
            string getBundlesArguments = @"[[{""bundle_key"":""" + bookCid + @""", ""variant"":""sdpi"", ""platform"":""" + platform + @"""}],2]";
            fields.Add("arguments", getBundlesArguments);
            // The response handler finds the manifest under the book key and rebuilds its Url as
            // CDN root + "/" + the returned path. It then loads the bundles. On success, m_bundle
            // is taken by the manifest key before the caller's callback runs. On failure, the
            // handler only logs and hides the spinner, so p_callback is never called.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer>>(GET_BUNDLES, fields
                    , (CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer> response) =>
                    {
                        BundleManifest mani = response.m_payload.m_bundleInfo[bookCid].m_manifest;
                        string cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);

                        mani.Url =  cdnRootUrl + "/" + response.m_payload.m_bundlePaths[bookCid];
                        System.Action fp_loadedCallback = () => { 
                            m_bundle = BundleLoadTool.Instance.GetAssetBundle(mani.Key);
                            p_callback();
                        };
                        System.Action fp_failedCallback = () => { 
                            Debug.LogError ("Failed loading book player bundle");
                            LoadingSpinner.Hide ();
                        };
                        BundleLoadTool.Instance.LoadAllBundles(mani, fp_loadedCallback, fp_failedCallback);
                    }
                    , null
                    ,null
                    , 2);

            // Shown right after the request is sent, because the request completes later. Within
            // this method the spinner is hidden only on the failure path, so hiding it after
            // success is left to the caller.
            LoadingSpinner.Show ();
        }

		/// <summary>
		/// Unloads the book bundle.
		/// </summary>
		public void UnloadBundle()
		{
			// Releases the bundle through BundleLoadTool by name and nulls the field, so a second
			// call does nothing. If BundleLoadTool.Instance is null, m_bundle is left as it is.
			if (BundleLoadTool.Instance != null)
			{
				if (m_bundle != null)
				{
                    BundleLoadTool.Instance.UnloadBundle(m_bundle.name);
					m_bundle = null;
            	}
			}
		}

		/// <summary>
		/// Unloads the audio.
		/// </summary>
		public void UnloadAudio()
		{
            // Destroys the GameObject of the 2D sound that was preloaded for the current audio.
            // Each guard covers one missing link: no audio requested, no id assigned yet, or no
            // sound found for that id.
            if (m_currentAudio != null && m_currentAudio.Id != null &&  UnityAudioPlayerController.instance.GetSound2D (m_currentAudio.Id) != null &&
				UnityAudioPlayerController.instance.GetSound2D (m_currentAudio.Id).gameObject != null) {
				
				UnityEngine.Object.Destroy (UnityAudioPlayerController.instance.GetSound2D (m_currentAudio.Id).gameObject);
			}

			// Runs whether or not a sound was destroyed. m_currentAudio itself is kept.
			Resources.UnloadUnusedAssets();
		}

#endregion
        #region GlossaryBundle
        /// <summary>
        /// Loads the glossary bundle.
        /// </summary>
        /// <param name="p_cid">Bundle Cid</param>
        /// <param name="p_callback">Callback when finished loading</param>
        public void LoadGlossaryBundle(string p_cid, OnLoadSuccess p_callback)
        {
            // Mirrors LoadBundle but uses the "Glossary_" key and stores the result in
            // m_glossaryBundle. Its spinner and callback behave the same way.
            m_cid = p_cid;
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string glossaryCid = GLOSSARY_PREFIX + m_cid;
            string platform = BookUtils.GetPlatformForAPI();
            string getBundlesArguments = @"[[{""bundle_key"":""" + glossaryCid + @""", ""variant"":""sdpi"", ""platform"":""" + platform + @"""}],2]";
            fields.Add("arguments", getBundlesArguments);
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer>>(GET_BUNDLES, fields
                    , (CYDAVIKWebServicesResponse<GetBundlesPayloadBookPlayer> response) =>
                    {
                        BundleManifest mani = response.m_payload.m_bundleInfo[glossaryCid].m_manifest;
                        string cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);

                        mani.Url = cdnRootUrl + "/" + response.m_payload.m_bundlePaths[glossaryCid];
                        System.Action fp_loadedCallback = () => {
                            m_glossaryBundle = BundleLoadTool.Instance.GetAssetBundle(mani.Key);
                            p_callback();
                        };
                        System.Action fp_failedCallback = () => {
                            Debug.LogError ("Failed loading book player bundle");
                            LoadingSpinner.Hide ();
                        };
                        BundleLoadTool.Instance.LoadAllBundles(mani, fp_loadedCallback, fp_failedCallback);
                    }
                    , null
                    , null
                    , 2);

            LoadingSpinner.Show();
        }

        /// <summary>
        /// Unloads the glossary bundle.
        /// </summary>
		public void UnloadGlossaryBundle()
		{
            // Releases the glossary bundle by name and nulls the field, so repeated calls do
            // nothing. Unlike UnloadBundle, it does not check BundleLoadTool.Instance first.
            if (m_glossaryBundle != null)
			{
                BundleLoadTool.Instance.UnloadBundle(m_glossaryBundle.name);
				m_glossaryBundle = null;
			}
		}

#endregion
        #region UIBundles
		/// <summary>
		/// Loads the UI bundle.
		/// </summary>
		/// <param name="p_callback">P callback.</param>
		public void LoadUIBundles(System.Action p_callback)
		{
            // Empties the registry, then issues thirteen independent prefab requests, each of
            // which fills one slot. p_callback is passed to every request as the all-loaded
            // callback. It runs from any response that finds IsEverythingLoaded true, so it
            // depends on that check rather than on how many responses have arrived.
            UIMainManager.ClearUiPrefabs();

			LoadUIBundle("mainui_prefab_bookplayerUI", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiMainManager = obj;
				}
			, p_callback);

			LoadUIBundle("footer_prefab_bookplayerUI", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiFooterManager = obj;
				}
			, p_callback);

			LoadUIBundle("audioslider_prefab_bookplayerUI", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiAudioSlider = obj;
				}
			, p_callback);

			LoadUIBundle("settingspanelui_prefab_bookplayerUI", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiSettingsPanelManager = obj;
				}
			, p_callback);

			LoadUIBundle("backbutton_prefab_bookplayerUI", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiBackButtonManager = obj;
				}
			, p_callback);

			LoadUIBundle("version_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiVersionNumber = obj;
				}
			, p_callback);

			LoadUIBundle("animationManager_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiAnimationManager = obj;
				}
			, p_callback);

			LoadUIBundle("bookcontainer_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiBookPlayer = obj;
				}
			, p_callback);

			LoadUIBundle("background_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiBookPlayerBackground = obj;
				}
			, p_callback);

			LoadUIBundle("pageflipanimator_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiPageFlipAnimator = obj;
				}
			, p_callback);


			LoadUIBundle("highlightPlayer_prefab_bookPlayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiHighlightPlayer = obj;
				}
			, p_callback);
	
			LoadUIBundle("highlight_prefab_bookplayer", (UnityEngine.Object obj) => 
				{
                    UIMainManager.m_uiPrefabs.m_uiHighlight = obj;
				}
			, p_callback);


            LoadUIBundle("repeatbutton_prefab_bookplayerUI", (UnityEngine.Object obj) =>
            {
                UIMainManager.m_uiPrefabs.m_uiRepeatButtonManager = obj;
            }, p_callback);

		}

        /// <summary>
        /// Same pattern as LoadUIBundles, with two glossary prefabs and GlossaryManager's registry
        /// deciding when p_callback runs.
        /// </summary>
        public void LoadGlossaryUIBundles(System.Action p_callback)
        {
            GlossaryManager.ClearUiPrefabs();

            LoadGlossaryUIBundle("glossarypanel_prefab_bookplayer", (UnityEngine.Object obj) =>
                {
                    GlossaryManager.m_uiPrefabs.m_uiGlossaryPanel = obj;
                }
            , p_callback);

            LoadGlossaryUIBundle("glossarycell_prefab_bookplayer", (UnityEngine.Object obj) =>
                {
                    GlossaryManager.m_uiPrefabs.m_uiGlossaryCell = obj;
                }
            , p_callback);
        }

		/// <summary>
		/// Loads the loading spinner.
		/// </summary>
		/// <param name="p_callback">P callback.</param>
		public void LoadSpinner (System.Action p_callback)
		{
			// Loads from resources always present in the build, at path "BookPlayerUI/" +
			// PREFAB_NAME, and stores the result as the loading spinner prefab. On failure it only
			// logs, so p_callback does not run.
			BundleStorage.instance.GetUnityObject<UnityEngine.Object> ("", (bool success, UnityEngine.Object obj, Assets.V2.AssetBundleRequest request) => {
				if (success)
				{
                    UIMainManager.m_uiLoadingSpinner = obj;
					p_callback ();
				}
				else
				{
					Debug.LogError ("Unable to load: " + LoadingSpinner.PREFAB_NAME + " prefab");
				}

			}, "BookPlayerUI/" + LoadingSpinner.PREFAB_NAME, null, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
		}
        
        #endregion
        #region LoadMethods

        /// <summary>
        /// Loads a UI prefab.
        /// </summary>
        /// <param name="prefabName">Prefab name.</param>
        /// <param name="p_callback">P callback.</param>
        /// <param name="p_allLoadedCallback">P all loaded callback.</param>
        private void LoadUIBundle(string prefabName, System.Action<UnityEngine.Object> p_callback, System.Action p_allLoadedCallback)
        {
            // The completion check runs after both success and failure. A failed prefab therefore
            // still triggers the check, with its slot left unset.
            BundleStorage.instance.GetUnityObject<UnityEngine.Object>(UI_BUNDLE_NAME, (bool success, UnityEngine.Object obj, Assets.V2.AssetBundleRequest request) => {
                if (success)
                {
                    p_callback.Invoke(obj);
                }
                else
                {
                    Debug.LogError("Unable to load: " + prefabName + " prefab");
                }

                if (UIMainManager.m_uiPrefabs.IsEverythingLoaded())
                {
                    p_allLoadedCallback.Invoke();
                }								

            }, prefabName, null, false, false, AssetSourceType.REGULAR);
        }

        /// <summary>
        /// Glossary counterpart of LoadUIBundle. It reads from the "GlossaryUI" bundle and checks
        /// GlossaryManager's registry.
        /// </summary>
        private void LoadGlossaryUIBundle(string prefabName, System.Action<UnityEngine.Object> p_callback, System.Action p_allLoadedCallback)
        {
            BundleStorage.instance.GetUnityObject<UnityEngine.Object>("GlossaryUI", (bool success, UnityEngine.Object obj, Assets.V2.AssetBundleRequest request) => {
                if (success)
                {
                    p_callback(obj);
                }
                else
                {
                    Debug.LogError("Unable to load: " + prefabName + " prefab");
                }

                if(GlossaryManager.m_uiPrefabs.IsEverythingLoaded())
                {
                    p_allLoadedCallback();
                }               
            },prefabName, null, false, false, AssetSourceType.REGULAR);
        }

        /// <summary>
        /// Gets the book json.
        /// </summary>
        /// <param name="p_payload">P payload.</param>
        /// <param name="p_callback">P callback.</param>
        public void GetBookJson(BookPayload p_payload, OnLoadedBookJson p_callback)
        {
            // Builds the whole book in memory from the payload and hands it to p_callback before
            // returning, with no loading in between.
            JsonBook json_book = new JsonBook();
            json_book.Book = p_payload.engine_info.content_info.name;
            json_book.Name = p_payload.engine_info.content_info.name;
            // book_color must be non-null because ToLower is called on it. The lowercase compare
            // means "FFFFFF" and "ffffff" both switch to the fallback color for Pagecolor and
            // Color. Any other value, such as "ff0000", is copied unchanged.
            if (p_payload.engine_info.content_info.book_color.ToLower() != "ffffff")
            {
                json_book.Pagecolor = p_payload.engine_info.content_info.book_color;
                json_book.Color = p_payload.engine_info.content_info.book_color;
            }
            else
            {
                string bgColor = "bae9ff";
                json_book.Pagecolor = bgColor;
                json_book.Color = bgColor;
            }
            json_book.Highlight = p_payload.engine_info.content_info.highlight_color;
            json_book.BookPlate = p_payload.engine_info.content_info.book_plate;
            json_book.Brightness = p_payload.engine_info.content_info.highlight_brightness;
            // Always enabled, whatever the payload holds.
            json_book.BackCoverEnabled = true;
            json_book.Snd = new JsonSnd();
            // The main mp3 path is always copied. SlowFile is set only when a slow path exists and
            // its mp3 name contains ".mp3"; otherwise it keeps its default.
            json_book.Snd.FileName = p_payload.engine_info.content_info.sound_path.mp3;
            if (p_payload.engine_info.content_info.sound_slow_path != null && p_payload.engine_info.content_info.sound_slow_path.mp3.Contains(".mp3"))
            {
                json_book.Snd.SlowFile = p_payload.engine_info.content_info.sound_slow_path.mp3;
            }
                      
            List<JsonPage> json_pages = new List<JsonPage>();
            // Zero-based page index, written as a string into each highlight's Page. On the third
            // page it is "2".
            int jsonPageCounter = 0;
            foreach (Page bookPayload_page in p_payload.engine_info.content_info.pages)
            {
                //Create Json_page
                JsonPage json_page = new JsonPage();
                json_page.ImgUrl = bookPayload_page.image_path;
                json_page.Text_ImgUrl = bookPayload_page.image_text_path;

                //Create Json_Highlights
                JsonHilight[][] json_hilight = new JsonHilight[1][];
                JsonHilight[] sound_highlights = new JsonHilight[0];
                // A jagged array with one row, where row 0 holds every sound highlight on the
                // page. It starts as an empty array so pages without highlights still have a valid
                // row.
                json_hilight[0] = sound_highlights;
                if (bookPayload_page.highlight.Count > 0)
                {
                    // Array.Resize assigns a new array to the local variable, so json_hilight[0]
                    // still refers to the original empty array. That is why the filled array is
                    // stored into Hilight[0] again after the loop.
                    Array.Resize<JsonHilight>(ref sound_highlights, bookPayload_page.highlight.Count);
                    int j = 0;
                    foreach (HighlightData highlight in bookPayload_page.highlight)
                    {
                        //Create Json_Soundhighlight
                        JsonHilight sound_element = new JsonHilight();

                        //Create Json_Box
                        JsonBox[] jsonBoxPosition = new JsonBox[0];
                        // Sized to the box count and then filled in order by index k. For example,
                        // two boxes fill slots 0 and 1.
                        Array.Resize<JsonBox>(ref jsonBoxPosition, highlight.boxes.Count);
                        int k = 0;
                        foreach (Box b in highlight.boxes)
                        {
                            JsonBox curr_box = new JsonBox();
                            curr_box.X = b.x;
                            curr_box.Y = b.y;
                            curr_box.Width = b.width;
                            curr_box.Height = b.height;

                            jsonBoxPosition[k] = curr_box;
                            k++;
                        }

                        sound_element.Boxes = jsonBoxPosition;
                        sound_element.SndLen = highlight.sound_length;
                        sound_element.SndPos = highlight.sound_position;
                        sound_element.Page = jsonPageCounter.ToString();

                        sound_highlights[j] = sound_element;
                        j++;
                    }
                }
                json_page.Hilight = json_hilight;
                // Replaces the empty row with the resized, filled array described above.
                json_page.Hilight[0] = sound_highlights;

                // Only a positive break position is kept. A missing value, zero or a negative
                // number becomes null, so 12 stays 12 while 0 becomes null.
                if (bookPayload_page.break_position != null && bookPayload_page.break_position > 0)
                {
                    json_page.BreakPos = bookPayload_page.break_position;
                }
                else
                {
                    json_page.BreakPos = null;
                }

                // Animations are copied field by field. ToArray gives an empty array when there
                // are none, so Animations is never null.
                List<JsonAnimation> animationList = new List<JsonAnimation>();
                if (bookPayload_page.animations.Count > 0)
                {
                    foreach (var animation in bookPayload_page.animations)
                    {
                        var temp = new JsonAnimation();
                        temp.id = animation.id;
                        temp.animation_path = animation.animation_path;
                        temp.x = animation.x;
                        temp.y = animation.y;
                        temp.height = animation.height;
                        temp.width = animation.width;
                        temp.playpos = animation.playpos;
                        temp.duration = animation.duration;
                        temp.playOnClick = animation.playOnClick;
                        temp.playOnHover = animation.playOnHover;
                        animationList.Add(temp);
                    }
                }
                json_page.Animations = animationList.ToArray();

                //Add to Pages element
                json_pages.Add(json_page);
                jsonPageCounter++;
            }
            // Pages stay in payload order, which matches the indices written into highlights.
            json_book.Pages = json_pages.ToArray();
            p_callback(json_book);
        }
#endregion
        #region Utilities
         /// <summary>
         /// Updates the download progress.
         /// </summary>
         /// <param name="progress">Progress.</param>
		private void UpdateDownloadProgress(float progress)
		{
			// Used as the download progress callback in GetAudioClip. Values of zero or below are
			// ignored, and nothing is recorded when no audio has been requested. Otherwise the
			// value goes to both the AudioInfo and the manager-level property.
			if (progress > 0 && m_currentAudio != null) {
				m_currentAudio.DownloadedProgress = progress;

                CurrentAudioDownloadProgress = progress;
			}
		}
		/// <summary>
		/// Gets the audio clip.
		/// </summary>
		/// <param name="p_audioName">P audio name.</param>
		/// <param name="p_callback">P callback.</param>
		public void GetAudioClip(string p_audioName, OnLoadedAudio p_callback)
		{
			string cdnRootUrl = WebServicesWrapper.instance.GetDomainWithKey (WebServicesWrapper.DomainKey.CdnContentRootUrl);
			// The CDN root and the audio name are joined with no separator, unlike bundle URLs,
			// which insert "/". p_audioName must therefore supply its own leading slash.
			string finalAudioPath = cdnRootUrl +  p_audioName;
			Debug.Log ("Audio path: " + finalAudioPath);

            CurrentAudioDownloadProgress = 0.0f;

			// The local copy is what the preload callback captures. That callback fills the
			// AudioInfo created by this call, even if a later call has replaced m_currentAudio in
			// the meantime.
			AudioInfo audioInfo = m_currentAudio = new AudioInfo ();

            // Streamed, not started on load, and placed in the VIDEO_AUDIO group.
            // UpdateDownloadProgress receives the download progress as it arrives.
            SoundConfigParamObject soundConfig = new SoundConfigParamObject () {
				m_pathToClip = finalAudioPath,
				m_isPlayOnAwake = false,
				m_downloadProgressCallback = UpdateDownloadProgress,
				m_isStreamed = true,
				m_groupType = AudioGroupType.VIDEO_AUDIO };
			// The id returned here is the key that UnloadAudio and AudioInfo later use to find the
			// sound in the controller.
			UnityAudioPlayerController.instance.PreloadSound (soundConfig, (bool success, string id) => {
                audioInfo.Id = id;
				p_callback (audioInfo);
			});
		}


		/// <summary>
		/// Gets the texture.
		/// </summary>
		/// <param name="str">String.</param>
		/// <param name="p_callback">P callback.</param>
		public void GetTexture(string str, OnLoadedTexture p_callback)
		{
			// Loads the texture synchronously from the book bundle. When no book bundle is held,
			// the callback is never invoked.
			if (m_bundle != null) 
			{
				p_callback (m_bundle.LoadAsset<Texture> (str));
			}
		}
		#endregion

		/// <summary>
		/// Determines whether this instance is low end device.
		/// </summary>
		/// <returns><c>true</c> if this instance is low end device; otherwise, <c>false</c>.</returns>
		public bool IsLowEndDevice()
		{
			// Both limits must hold. With 512 MB and a 2048 texture limit the result is true,
			// while 512 MB with 4096, or 1024 MB with 2048, gives false.
			if (SystemInfo.systemMemorySize <= 512 && SystemInfo.maxTextureSize < 4096) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy()
		{
            // Releases the book bundle, the glossary bundle and the audio in that order. Clearing
            // instance last means a later Create builds a fresh object.
            UnloadBundle();
            UnloadGlossaryBundle();
            UnloadAudio ();
            instance = null;
		}


	}
}
