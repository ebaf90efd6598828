/*
 * Builds a paged video-picker screen. On wake it requests a navigation build for the device
 * language, then downloads page JSON files and each activity's icon. Pages are cached in m_pageMap
 * by page id and icons in m_buttonIconsMap by activity id, and displaying a page fills the scroll
 * content with one cloned thumbnail per activity, each waiting for its icon. Category toggles
 * switch pages, thumbnail taps and the play-all button send a scene-load message carrying activity
 * ids and types, and holding a thumbnail previews its sound. On low-memory devices only the
 * current page is kept: switching discards cached pages and icons and fetches just the requested
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using TMPro;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine.UI;
using Newtonsoft.Json;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.MovieTheater.V1
{
    /// <summary>
    /// SetupPointerEventHandler is the override through which each registered child gets its tap
    /// and hold actions.
    /// </summary>
    public class MovieTheaterPage : BasePageWithParameters
    {
        /// <summary>
        /// Header holding the category toggles; AnimateCategoryButtons slides this RectTransform as
        /// the list scrolls.
        /// </summary>
        const string CATEGORY_BUTTONS = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Header/ButtonWithParameters";
        /// <summary>
        /// These names are compared with child object names, and a tapped category is matched to a
        /// page by comparing its name with PageFile.pageName, so each string must equal both.
        /// </summary>
        const string LETTER_SONGS = "Theater A-Z Songs";
        const string CLASSIC_SONGS = "Theater Classic Songs";
        const string ORIGINAL_SONGS = "Theater Original Songs";
        const string MORE_VIDEOS = "Theater More Videos";
        const string VIDEO_THUMBNAIL = "VideoThumbnail";
        const string PLAY_BUTTON = "PlayButton";


        /// <summary>
        /// The template thumbnail under ACTIVITY_PARENT is cloned once per activity, and the
        /// play-all button sits beside it, so DestroyAllIcons must skip both.
        /// </summary>
        const string PLAY_ALL_VIDEOS_BUTTON = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters/PlayButton";
        const string ACTIVITY_BUTTON_PARENT = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content";
        const string ACTIVITY_PARENT = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters";
        const string ACTIVITY_BUTTON = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Mask/Content/ButtonWithParameters/VideoThumbnail";
        const string SCROLL_HANDLE = "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/Scrollbar/Sliding Area/Handle";


        private MovieTheaterPayload m_payload = null;
        private MovieTheaterPagePayload m_pagePayload = null;
        private MovieTheaterAnalytics m_analytics = new MovieTheaterAnalytics();
        /// <summary>
        /// Static, so it outlives this page instance; only GetColorKey reads or replaces it.
        /// </summary>
        private static List<string> m_colorKeys;
        private GameObject m_categorySelected = null;

        private Image m_scrollImage = null;

        private GameObject m_playAllVideosButton = null;
        private GameObject m_activityButton = null;
        private RectTransform m_categoryParent = null;
        private Transform m_activityParent = null;
        private Toggle m_buttonClicked = null;
        /// <summary>
        /// World position of the activity parent in the previous frame, compared each frame to
        /// detect scrolling.
        /// </summary>
        private Vector3 m_previousScrollPosition = Vector3.zero;

        /// <summary>
        /// Downloaded pages keyed by payload id; the position of a page in this map's enumeration
        /// is the index used for m_pageHasAnimated.
        /// </summary>
        private Dictionary<string, MovieTheaterPagePayload> m_pageMap = new Dictionary<string, MovieTheaterPagePayload>();
        /// <summary>
        /// Icons keyed by activity id; textures stored here are destroyed by OnDestroy.
        /// </summary>
        private Dictionary<string, Texture2D> m_buttonIconsMap = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Parallel with m_currentActivitiesTypes: entry n of both lists describes the same
        /// activity, in the order the thumbnails were created.
        /// </summary>
        private List<string> m_currentActivitiesCids = new List<string>();
        private List<string> m_currentActivitiesTypes = new List<string>();
        /// <summary>
        /// Sign of the last scroll movement; it keeps its value after scrolling stops so the header
        /// stays heading to its last target.
        /// </summary>
        private float m_dir = 0;
        /// <summary>
        /// 10x10 fallback that SetImage uses when an icon entry is null.
        /// </summary>
        private Texture2D m_textureBlank = null;
        private Coroutine m_growPlayAll = null;

        /// <summary>
        /// While false, AnimateCategoryButtons treats the scroll delta as zero, so the jump caused
        /// by resetting the content position is not read as a user scroll.
        /// </summary>
        private bool m_pageLoadFinish = false;
        /// <summary>
        /// One flag per page index: the grow animation plays only on the first visit; the four
        /// entries match the four category names.
        /// </summary>
        private bool[] m_pageHasAnimated = new bool[4];

        /// <summary>
        /// Static, so a recreated page reopens the last page; -1 means no page chosen yet, which
        /// also makes the A-Z toggle start selected.
        /// </summary>
        private static int m_currentPage = -1;
        private bool m_isLowMemDevice = false;
        /// <summary>
        /// Set while a hold-preview clip is loading, so further holds are ignored until PlaySound
        /// clears it.
        /// </summary>
        private bool m_LoadAndPlayAudio = false;
        /// <summary>
        /// Last preview played; on low-memory devices it is stopped and released before the next
        /// one loads.
        /// </summary>
        private string m_LastAudioID = string.Empty;
        protected override void Awake()
        {
            base.Awake();

            m_textureBlank = new Texture2D(10, 10);

            // Decided before the request is sent because OnReceivePayload branches on it.
            m_isLowMemDevice = IsLowMemDevice();

            m_LastAudioID = string.Empty;

            var kvpParams = new Dictionary<string, string>();
            string localeLink = Core.V1.Utils.MarketAndLanguage.GetLocalizedLanguageNative();
            // The argument is the native language code with a fixed suffix, so a code X becomes
            // "X-th-az-al", sent as a one-element JSON array.
            localeLink += "-th-az-al";
            kvpParams.Add(ARGUMENTS, JsonConvert.SerializeObject(new string[] { localeLink }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MovieTheaterPayload>>("get_navigation_build_by_key", kvpParams, OnReceivePayload);

            m_activityButton = transform.Find(ACTIVITY_BUTTON).gameObject;
            // The template stays hidden; it is switched on only briefly while clones are made.
            m_activityButton.SetActive(false);
            m_activityParent = transform.Find(ACTIVITY_PARENT);

            m_previousScrollPosition = m_activityParent.transform.position;
            m_playAllVideosButton = transform.Find(PLAY_ALL_VIDEOS_BUTTON).gameObject;

            m_categoryParent = transform.Find(CATEGORY_BUTTONS).GetComponent<RectTransform>();
            m_scrollImage = transform.Find(SCROLL_HANDLE).GetComponent<Image>();
        }


        /// <summary>
        /// Normal devices fetch every page file at once; low-memory devices pick one page and go
        /// through LoadPage, which fetches only that page.
        /// </summary>
        void OnReceivePayload(CYDAVIKWebServicesResponse<MovieTheaterPayload> payload)
        {
            m_payload = payload.m_payload;

            if (!m_isLowMemDevice)
            {
                foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                {
                    // Dictionary enumeration order decides which page counts as first when none
                    // was remembered.
                    if (m_currentPage == -1)
                    {
                        m_currentPage = kvp.Value.pageId;
                    }

                    // Page URLs are relative to the content root domain.
                    StartCoroutine(GetNavigationPage(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + kvp.Value.url));
                }
            }
            else
            {
                if (m_currentPage == -1)
                {
                    foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                    {
                        m_currentPage = kvp.Value.pageId;
                        break;
                    }
                }
                // m_currentPage already equals this id, so LoadPage_UsingLowMemoryDevice skips its
                // clearing step and, with m_pageMap still empty, fetches the page.
                LoadPage(m_currentPage.ToString());
            }


        }

        /// <summary>
        /// Destroys every cached icon texture and empties the map; the low-memory path also calls
        /// it directly to drop icons when switching pages.
        /// </summary>
        protected void OnDestroy()
        {

            foreach (KeyValuePair<string, Texture2D> kvp in m_buttonIconsMap)
            {
                if (kvp.Value != null)
                {
                    Destroy(kvp.Value);
                }
            }
            m_buttonIconsMap.Clear();

        }


        /// <summary>
        /// Downloads one page JSON, caches it, then requests each activity's icon; on a transfer
        /// error or a null parse it stops without storing anything.
        /// </summary>
        IEnumerator GetNavigationPage(string uri)
        {
            using (WWW www = new WWW(uri))
            {
                yield return www;

                if (!string.IsNullOrEmpty(www.error)) yield break;

                MovieTheaterPagePayload payload = JsonConvert.DeserializeObject<MovieTheaterPagePayload>(www.text);

                if (payload == null) yield break;

                // Each page id may arrive only once: Dictionary.Add throws on a repeated key,
                // which would end this coroutine before any icon is requested.
                m_pageMap.Add(payload.id, payload);

                // On low-memory devices the page is shown as soon as its JSON arrives; SetImage
                // waits for each icon separately.
                if (m_isLowMemDevice && payload.id == m_currentPage.ToString())
                {
                    LoadPage_AfterImageLoaded(payload.id);
                }

                foreach (KeyValuePair<string, ActivityInfo> kvp in payload.activityInfo)
                {
                    LoadWebAssetRequest<Texture2DReadable> assetData = new LoadWebAssetRequest<Texture2DReadable>();
                    // The activity id rides along as callback parameter "id" so OnReceivedTexture
                    // can key the texture.
                    assetData.AddCallbackParams("id", new object[] { kvp.Value.id });
                    WebServicesWrapper.instance.LoadTextureWithUrl(
                            WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + kvp.Value.iconUri,
                            (isSuccess, assetLoaded, assetLoadRequest) =>
                            {
                                // The success flag is not checked; whatever asset the loader hands
                                // back is passed on.
                                OnReceivedTexture(assetLoaded, assetLoadRequest.GetParams("id")[0].ToString());
                            },
                            assetData
                        );
                }
            }
        }



        void LoadPage(string id)
        {
            // Cleared so the low-memory audio release does not act on a clip from the previous
            // page.
            m_LastAudioID = string.Empty;

            if (!m_isLowMemDevice)
            {
                LoadPage_AfterImageLoaded(id);
            }
            else
            {
                LoadPage_UsingLowMemoryDevice(id);
            }

        }

        /// <summary>
        /// Does nothing unless the page is cached; otherwise records it as current, clears old
        /// clones, builds new ones, registers their handlers and resets the scroll.
        /// </summary>
        void LoadPage_AfterImageLoaded(string id)
        {

            if (m_activityButton != null && m_pageMap.ContainsKey(id))
            {

                m_currentPage = id.ToInt();

                DestroyAllIcons();

                m_pagePayload = m_pageMap[id];
                m_analytics.LogCategory(m_pagePayload.name);


                // Switched on only while cloning so the clones start active, then hidden again
                // before handlers are registered.
                m_activityButton.SetActive(true);
                m_currentActivitiesTypes.Clear();
                m_currentActivitiesCids.Clear();

                int i = 0;
                // i is the page's position in m_pageMap enumeration; for example, the third page
                // added gives i = 2.
                foreach (KeyValuePair<string, MovieTheaterPagePayload> pair in m_pageMap)
                {
                    if (pair.Value == m_pagePayload) break;
                    i++;
                }

                SetCategoryColor(id);

                StartGrowIcon(i);

                m_activityButton.SetActive(false);

                AddHandlerToAndRegisterButtons(ACTIVITY_BUTTON_PARENT);


                RectTransform rect = m_activityParent.GetComponent<RectTransform>();
                // Puts the scroll content back at its anchor so each page starts from the top.
                rect.anchoredPosition = new Vector2(0, 0);

                StartCoroutine(WaitOneFrameRestartInertia(i));
                // Marked after the grow coroutines start, so the next visit shows thumbnails at
                // full scale at once.
                m_pageHasAnimated[i] = true;
            }

        }

        /// <summary>
        /// Each clone is named after its activity, which is how SetupActivityPointerEventHandler
        /// finds its ActivityInfo later.
        /// </summary>
        void StartGrowIcon(int currentPos)
        {
            foreach (KeyValuePair<string, ActivityInfo> kvp in m_pagePayload.activityInfo)
            {
                GameObject activity = Instantiate(m_activityButton);

                activity.transform.SetParent(m_activityParent);
                activity.name = kvp.Value.name;
                activity.GetComponentInChildren<TextMeshProUGUI>().text = kvp.Value.iconText;


                StartCoroutine(SetImage(activity, kvp.Value.id));

                m_currentActivitiesCids.Add(kvp.Value.id);
                m_currentActivitiesTypes.Add(kvp.Value.type);

                // First visit: the clone grows from zero; later visits: it appears at full scale.
                if (!m_pageHasAnimated[currentPos]) StartCoroutine(GrowButton(activity.transform));
                else activity.transform.localScale = Vector3.one;
            }

            if (!m_pageHasAnimated[currentPos])
            {
                // A running play-all animation is stopped first so two coroutines never drive the
                // same scale.
                if (m_growPlayAll != null) StopCoroutine(m_growPlayAll);
                m_growPlayAll = StartCoroutine(GrowButton(m_playAllVideosButton.transform));
            }
            else if (m_growPlayAll != null)
            {
                StopCoroutine(m_growPlayAll);
                m_playAllVideosButton.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Switching to a different page shows the loading indicator, hides play-all, destroys
        /// clones and icon textures, empties the page cache and sends a memory-release message; the
        /// indicator is hidden again in WaitOneFrameRestartInertia.
        /// </summary>
        void LoadPage_UsingLowMemoryDevice(string id)
        {
            if (m_currentPage != id.ToInt())
            {
                m_currentPage = id.ToInt();
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);


                m_playAllVideosButton.transform.localScale = Vector3.zero;
                DestroyAllIcons();

                OnDestroy();
                m_pageMap.Clear();

                ReleaseMemorySC releaseMemory = new ReleaseMemorySC(true, true, true);
                Transmitter.instance.Send(releaseMemory);
            }

            // A non-empty cache here means the requested page is already held, so nothing is
            // fetched.
            if (m_pageMap.Count > 0) return;



            {
                // Only the page file whose pageId matches is downloaded.
                foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                {
                    if (id.ToInt() == kvp.Value.pageId)
                    {
                        StartCoroutine(GetNavigationPage(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + kvp.Value.url));
                        Debug.Log("kvp found for = " + kvp.Value.pageId);
                    }
                }
            }

        }

        /// <summary>
        /// Destroys every object under the activity parent except the parent, the template, the
        /// play-all button and their direct children.
        /// </summary>
        void DestroyAllIcons()
        {
            var items = m_activityParent.gameObject.GetComponentsInChildren<Transform>();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != m_activityParent && items[i].gameObject != m_activityButton && items[i].gameObject != m_playAllVideosButton && items[i].parent != m_playAllVideosButton.transform && items[i].parent != m_activityButton.transform)
                {
                    Destroy(items[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Turning inertia off for a frame lets the ScrollRect drop velocity carried over from the
        /// previous page, so the freshly reset content stays put.
        /// </summary>
        IEnumerator WaitOneFrameRestartInertia(int currentPos)
        {
            var scrollrect = m_activityParent.GetComponentInParent<ScrollRect>();

            if (scrollrect != null)
            {
                scrollrect.inertia = false;
                yield return null;
                scrollrect.inertia = true;
                yield return null;
            }

            // Set only after two frames, so the position reset is not read as a scroll.
            m_pageLoadFinish = true;


            if (m_isLowMemDevice)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }


        void Update()
        {
            AnimateCategoryButtons();
        }

        /// <summary>
        /// Each frame it measures vertical movement of the scroll content, fades the scrollbar
        /// handle and eases the category header toward one of two heights.
        /// </summary>
        void AnimateCategoryButtons()
        {
            if (m_activityParent != null && m_activityParent.gameObject.activeInHierarchy)
            {

                float delta = 0f;

                if (m_pageLoadFinish) delta = m_activityParent.transform.position.y - m_previousScrollPosition.y;

                // Movement above 0.001 raises handle alpha by 5 per second, reaching full from
                // zero in 0.2 s; otherwise alpha falls by 1 per second.
                if (Mathf.Abs(delta) > 0.001f)
                {
                    m_dir = delta;

                    Color color = m_scrollImage.color;
                    color.a += 5 * Time.deltaTime;
                    if (color.a > 1) color.a = 1;
                    m_scrollImage.color = color;
                }
                else
                {
                    Color color = m_scrollImage.color;
                    color.a -= 1 * Time.deltaTime;
                    if (color.a < 0) color.a = 0;
                    m_scrollImage.color = color;
                }
                m_previousScrollPosition = m_activityParent.transform.position;

                Vector2 start = m_categoryParent.anchoredPosition;

                // Content moving up eases the header toward y = 100 at rate 3, moving down toward
                // y = 0 at rate 5; at 60 fps rate 3 gives t = 0.05, closing 5% of the gap per
                // frame. m_dir stays 0 until the first scroll, so the header does not move before
                // then.
                if (m_dir > 0)
                {
                    Vector2 end = start;
                    end.y = 100;
                    m_categoryParent.anchoredPosition = Vector2.Lerp(start, end, Time.deltaTime * 3);
                }
                else if (m_dir < 0)
                {
                    Vector2 end = start;
                    end.y = 0;
                    m_categoryParent.anchoredPosition = Vector2.Lerp(start, end, Time.deltaTime * 5);
                }
            }
        }


        /// <summary>
        /// Copies the download into a fresh RGBA32 texture through a PNG round trip, then destroys
        /// the downloaded texture.
        /// </summary>
        void OnReceivedTexture(CYDAVIK.WebServices.V1.Texture2DReadable textureReadable, string cid)
        {
            Texture2D texture = textureReadable.texture;
            Texture2D texture2 = new Texture2D(2, 2, TextureFormat.RGBA32, false);

            if (m_isLowMemDevice)
            {
                // Low-memory devices ask for half width and height, for example 256x128 becoming
                // 128x64.
                TextureScale.Bilinear(texture, texture.width >> 1, texture.height >> 1);
            }

            // Passing true to LoadImage marks the texture non-readable, so Unity can free its
            // CPU-side copy after upload.
            texture2.LoadImage(texture.EncodeToPNG(), true);

            Destroy(texture);
            texture = texture2;

            // The first texture for an id wins; a later duplicate is destroyed so no texture is
            // left unowned.
            if (!m_buttonIconsMap.ContainsKey(cid))
            {
                m_buttonIconsMap.Add(cid.ToString(), texture);
            }
            else
            {
                Destroy(texture);
            }
        }

        /// <summary>
        /// Polls each frame until the icon for cid is cached, then gives a sprite to every Image
        /// under the clone except the clone's own.
        /// </summary>
        IEnumerator SetImage(GameObject activity, string cid)
        {
            if (activity != null)
            {
                while (!m_buttonIconsMap.ContainsKey(cid))
                {
                    yield return null;
                }

                Image[] images = activity.GetComponentsInChildren<Image>();

                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i].gameObject != activity)
                    {
                        Texture2D textureToUse = null;

                        // A null entry shows the blank texture, made fully transparent below.
                        if (m_buttonIconsMap[cid] == null)
                        {
                            textureToUse = m_textureBlank;
                        }
                        else
                        {
                            textureToUse = m_buttonIconsMap[cid];
                        }

                        // The sprite covers the whole texture with its pivot at the bottom-left
                        // corner.
                        Sprite sprite = Sprite.Create(textureToUse,
                            new Rect(Vector2.zero, new Vector2(textureToUse.width, textureToUse.height)), Vector2.zero);
                        images[i].sprite = sprite;

                        if (m_buttonIconsMap[cid] == null)
                        {
                            images[i].color = Color.clear;
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Scales the button from zero to one over 1/rate seconds; rate is random in 0.75 to 1.8,
        /// so growth takes about 0.56 to 1.33 seconds and the thumbnails appear staggered.
        /// </summary>
        IEnumerator GrowButton(Transform button)
        {
            float t = 0;
            Vector3 start = Vector3.zero;
            button.localScale = start;

            float rate = Random.Range(0.75f, 1.8f);

            Image image = null;
            if (button != null)
            {
                Image[] images = button.GetComponentsInChildren<Image>();

                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i].transform != button)
                    {
                        // The last Image found below the button is the one whose sprite gates the
                        // growth.
                        image = images[i];
                    }
                }
            }

            while (t < 1 && button != null && image != null)
            {
                // Growth advances only while the button is visible and its image has a sprite, so
                // thumbnails stay hidden until their icon arrives.
                if (button.gameObject.activeInHierarchy && image.sprite != null)
                {
                    button.localScale = Vector3.Lerp(start, Vector3.one, t);
                    t += Time.deltaTime * rate;
                }
                yield return null;
            }

            if (button != null)
            {
                // The final snap to full scale only happens under the same conditions.
                if (button.gameObject.activeInHierarchy && image.sprite != null)
                {
                    button.localScale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Dispatches on the child's name: category toggles, the template, and the play-all button
        /// each get their own setup, then direct clones under the activity parent get activity
        /// handlers.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Transform parent = child.transform.parent;
            switch (child.name)
            {
                case LETTER_SONGS:
                    // With no page chosen yet, the A-Z toggle is forced on and recorded as the
                    // selected category.
                    if (m_currentPage == -1)
                    {
                        child.GetComponent<Toggle>().isOn = true;
                        m_categorySelected = child;
                    }
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case CLASSIC_SONGS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case ORIGINAL_SONGS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case MORE_VIDEOS:
                    SetupCategoryPointerEventHandler(child, pointerEventHandler);
                    break;
                case VIDEO_THUMBNAIL:
                    if (child.gameObject != m_activityButton) // HACK WONT FIX : for the dummy mask we intially enable when instantiate else they do not have click animation
                    {
                        SetupActivityPointerEventHandler(child, pointerEventHandler);
                    }
                    break;
                case PLAY_BUTTON:
                    // Removing before adding keeps exactly one PlayAll subscription however often
                    // this child is registered.
                    pointerEventHandler.OnTapAction -= PlayAll;
                    pointerEventHandler.OnTapAction += PlayAll;
                    break;
            }

            // Clones carry activity names, so they miss every case above and are caught here.
            if (parent == m_activityParent &&
                child.gameObject != m_playAllVideosButton &&
                child.gameObject != m_activityButton)
            {
                SetupActivityPointerEventHandler(child, pointerEventHandler);
            }
        }

        /// <summary>
        /// Resets m_pageLoadFinish so header animation pauses until the next page finishes loading.
        /// </summary>
        void SetupCategoryPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            m_pageLoadFinish = false;
            Toggle toggle = child.GetComponent<Toggle>();
            if (toggle)
            {
                toggle.onValueChanged.AddListener(CategoryToggleValueChangeCheck);
            }
            pointerEventHandler.OnTapAction += () =>
            {
                if (m_payload == null) return;

                string id = string.Empty;

                // The toggle's name is matched against each page's pageName; with several matches
                // the last wins, and with none the tap does nothing.
                foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
                {
                    if (child.name == kvp.Value.pageName.ToString())
                    {
                        id = kvp.Value.pageId.ToString();
                    }
                }

                if (id != string.Empty)
                {
                    m_categorySelected = child;
                    LoadPage(id);
                    SetCategoryColor(id);
                }
            };
        }

        /// <summary>
        /// Whenever any category toggle changes, the selected category's toggle is forced back on,
        /// so tapping the active one cannot leave all toggles off.
        /// </summary>
        public void CategoryToggleValueChangeCheck(bool isclick)
        {
            if (m_categorySelected)
            {
                Toggle toggle = m_categorySelected.GetComponent<Toggle>();
                if (!toggle.isOn)
                    toggle.isOn = true;
            }
        }
        /// <summary>
        /// Sorts the caller's list in place, adopts it as the cached key list when none is cached,
        /// the cache is shorter or the id is missing, and returns the id's index in the cache; for
        /// keys {"3","1","2"} and id "2" the sorted list is {"1","2","3"} and the result is 1, or
        /// -1 if the id is in neither list.
        /// </summary>
        int GetColorKey(ref List<string> keys, string id)
        {
            int index = 0;
            keys.Sort();

            if (m_colorKeys == null || (m_colorKeys != null && m_colorKeys.Count < keys.Count))
            {
                m_colorKeys = keys;
            }

            if (m_colorKeys.IndexOf(id) < 0)
            {
                m_colorKeys = keys;
            }

            index = m_colorKeys.IndexOf(id);

            return index;
        }

        /// <summary>
        /// Turns on the toggle whose page id equals m_currentPage and turns off every other toggle
        /// matched to a page, then tints all play-all images with the selected toggle's Image
        /// colour; toggles with no matching page file are left alone.
        /// </summary>
        void SetCategoryColor(string id)
        {
            Toggle[] toggles = m_categoryParent.GetComponentsInChildren<Toggle>();
            Toggle selectedToggle = null;
            foreach (KeyValuePair<string, PageFile> kvp in m_payload.pageFiles)
            {
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (kvp.Value.pageName == toggles[i].name)
                    {
                        // Changing isOn fires onValueChanged, which runs
                        // CategoryToggleValueChangeCheck.
                        toggles[i].isOn = (kvp.Value.pageId == m_currentPage) ? true : false;

                        if (toggles[i].isOn)
                        {
                            selectedToggle = toggles[i];
                        }
                    }
                }
            }

            if (selectedToggle != null)
            {
                var toggleImage = selectedToggle.GetComponent<Image>();

                Image[] imagesPlayAll = m_playAllVideosButton.GetComponentsInChildren<Image>();
                foreach (var image in imagesPlayAll)
                {
                    image.color = toggleImage.color;
                }
            }
        }

        /// <summary>
        /// Finds the current page's ActivityInfo whose name equals the clone's name, the last match
        /// winning; hold then previews its sound and tap opens its video, and with no match both
        /// actions do nothing.
        /// </summary>
        void SetupActivityPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // m_pagePayload is read below; it is set before handlers are registered in
            // LoadPage_AfterImageLoaded.
            if (m_payload == null) return;

            ActivityInfo info = null;
            foreach (KeyValuePair<string, ActivityInfo> kvp in m_pagePayload.activityInfo)
            {
                if (child.name == kvp.Value.name)
                {
                    info = kvp.Value;
                }
            }

            pointerEventHandler.OnHoldAction += () =>
            {
                if (info != null)
                {
                    LoadSound(info.name, info.sound);
                }
            };

            pointerEventHandler.OnTapAction += () =>
            {
                if (info != null)
                {
                    StartActivity(info);
                }
            };
        }

        /// <summary>
        /// Ignores holds while a previous preview is still loading; otherwise preloads the clip
        /// from the audio domain plus partialUri and plays it in PlaySound.
        /// </summary>
        void LoadSound(string id, string partialUri)
        {
            if (m_LoadAndPlayAudio) return;

            m_LoadAndPlayAudio = true;

            SoundConfigParamObject soundConfigObject = new SoundConfigParamObject();
            soundConfigObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.RealCdnRootUrl) + partialUri;
            soundConfigObject.m_uniqueId = id;
            soundConfigObject.m_isPlayOnAwake = false;
            soundConfigObject.m_groupType = AudioGroupType.ROLLOVER_AUDIO;



            // Low-memory devices stop and release the previous preview before loading another, so
            // only one preview clip is held.
            if (m_isLowMemDevice && m_LastAudioID != string.Empty)
            {
                UnityAudioPlayerController.instance.StopSound(m_LastAudioID);
                UnityAudioPlayerController.instance.ReleaseById(m_LastAudioID);
                m_LastAudioID = string.Empty;
            }
            UnityAudioPlayerController.instance.PreloadSound(soundConfigObject, PlaySound);
        }

        /// <summary>
        /// Clears the busy flag whether or not loading succeeded, so the next hold can try again;
        /// the id is recorded only after a successful play.
        /// </summary>
        void PlaySound(bool success, string id)
        {
            if (success)
            {
                UnityAudioPlayerController.instance.PlaySoundById(id);

                m_LastAudioID = id;
            }
            m_LoadAndPlayAudio = false;
        }



        /// <summary>
        /// Logs the request, then sends every activity of the current page in display order; an
        /// empty page is logged but nothing opens.
        /// </summary>
        void PlayAll()
        {
            m_analytics.LogPlayAll(m_pagePayload.name);
            if (m_currentActivitiesCids.Count > 0)
            {
                StartActivities(m_currentActivitiesCids, m_currentActivitiesTypes);
            }
        }


        /// <summary>
        /// Ids and types travel as JSON arrays, for example ["a","b"], and the video scene is
        /// opened through a scene-load message.
        /// </summary>
        void StartActivities(List<string> cids, List<string> types)
        {
            var kvp = new Dictionary<string, string>();



            kvp.Add("cids", JsonConvert.SerializeObject(cids));
            kvp.Add("types", JsonConvert.SerializeObject(types));
            kvp.Add("videoCategory", m_pagePayload.name);
            kvp.Add("videoLocation", "movie theater");

            LoadSceneSC loadScene = new LoadSceneSC("TheaterVideo", kvp);
            Transmitter.instance.Send(loadScene);
        }

        void StartActivity(ActivityInfo info)
        {
            // A single tap sends one-element lists through the same path as play-all.
            List<string> cids = new List<string> { info.id };
            List<string> types = new List<string> { info.type };
            StartActivities(cids, types);
        }

        /// <summary>
        /// Compares the reported device name against four fixed substrings; any match selects the
        /// low-memory path.
        /// </summary>
        bool IsLowMemDevice()
        {
            string deviceName = QualityManager.GetRealDeviceName();
            if (deviceName.Contains("iPhone4"))
            {
                return true;
            }

            if (deviceName.Contains("iPad Mini WiFi"))
            {
                return true;
            }

            if (deviceName.Contains("iPad Mini Cellular"))
            {
                return true;
            }

            if (deviceName.Contains("iPad2"))
            {
                return true;
            }



            return false;
        }
    }
}
