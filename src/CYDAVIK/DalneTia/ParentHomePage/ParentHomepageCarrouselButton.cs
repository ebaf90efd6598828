/*
 * What's New carousel on the parent home page. ParentHomepage feeds it payload entries through
 * AddItem, and each entry starts a sprite download. Each successful download instantiates a
 * thumbnail, inserts it into the scroll panel in payload order, and adds a page dot. Arrow buttons
 * and horizontal drags change m_currentPage, and UpdatePagePosition recolours the dots and tweens
 * the panel to that page. Pointer down starts a hold timer: a press held past the threshold
 * becomes a hold and may play the rollover sound, while a short press opens the current item's
 * link through a LoadSceneSC.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.ParentHomePage
{
    using DG.Tweening;

    class ParentHomepageCarrouselButton : MonoBehaviour , IAdditionalContentParametersHandler
    {

        /// <summary>
        /// Every entry passed to AddItem, in call order, including entries whose image later fails
        /// to load. The positions in this list are the values that m_sortHelper stores.
        /// </summary>
        private List<ParentHomePagePayload.NewInfo> m_infoList = new List<ParentHomePagePayload.NewInfo>();
        private const float CARROUSEL_TWEEN_TIME = 0.5f;
        private const float CLICK_THRESHOLD = 0.5f;
        private const string WHATS_NEW_DOT_PATH = "UIComponents/WhatsNew_Dot";
        private const string WHATS_NEW_THUMBNAIL_PATH = "UIComponents/WhatsNew_Thumbnail";
        /// <summary>
        /// Horizontal distance between pages. Page n sits at local X equal to -n times this value,
        /// so page 2 sits at -472.88.
        /// </summary>
        private const float THUMBNAIL_WIDTH = 236.44f;

        /// <summary>
        /// These colours are static, so every carousel instance shares the values set by the most
        /// recent Awake.
        /// </summary>
        private static Color m_currentPageColor;
        private static Color m_anotherPagesColor;
        private GameObject m_scrollContainer;
        private GameObject m_pageMarkersContainer;
        private ScrollRect m_scrollrect;
        private Button m_leftButton;
        private Button m_rightButton;

        /// <summary>
        /// Keyed by the request object itself, so OnSpriteLoaded can find which payload entry a
        /// finished download belongs to.
        /// </summary>
        private Dictionary<LoadWebAssetRequest<Sprite>, ParentHomePagePayload.NewInfo> m_pendingDownloadList;
        private Dictionary<LoadWebAssetRequest<Sprite>, Sprite> m_loadedSprites;
        /// <summary>
        /// Payload indices of the thumbnails placed so far, kept in ascending order; entry i is the
        /// m_infoList index shown on page i.
        /// </summary>
        private List<int> m_sortHelper = new List<int>();
        private List<Image> m_pageMarkers = new List<Image>();

        private PointerEventHandler m_pointerEventHandler;
        private bool m_isHolding;
        private string m_soundUniqueId;
        private string m_linkClickAnalyticsString;
        private int m_currentPage;
        private bool m_isDragging;
        private Vector2 m_initialPosition;
        private bool m_canPlayRollOverSound;
        private bool m_havePlayedRollOverSound;
        private ParentHomepageButtonHandler m_parentHomepageButtonHandler;

        private void Awake()
        {
            m_currentPageColor = HexToColor("C00041");
            m_anotherPagesColor = HexToColor("CCC37A");

            m_scrollContainer = transform.Find("ImagePanel/Mask/ScrollablePanel").gameObject;

            m_pendingDownloadList = new Dictionary<LoadWebAssetRequest<Sprite>, ParentHomePagePayload.NewInfo>();
            m_loadedSprites = new Dictionary<LoadWebAssetRequest<Sprite>, Sprite>();
            m_leftButton = transform.Find("LabelBG/ArrowButtonL").GetComponent<Button>();
            if (m_leftButton != null)
            {
                m_leftButton.onClick.AddListener(OnLeftClicked);
            }

            m_rightButton = transform.Find("LabelBG/ArrowButtonR").GetComponent<Button>();
            if (m_rightButton != null)
            {
                m_rightButton.onClick.AddListener(OnRightClicked);
            }

            //setup carrousel
            m_scrollrect = m_scrollContainer.GetComponent<ScrollRect>();
            m_pageMarkersContainer = transform.Find("LabelBG/Carousel").gameObject;
            
            // Expects an EventTrigger on the scroll rect's object; the five entries below route
            // drag and pointer events to the carousel handlers.
            EventTrigger trigger = m_scrollrect.gameObject.GetComponent<EventTrigger>();

            var beginDragEntry = new EventTrigger.Entry();
            beginDragEntry.eventID = EventTriggerType.BeginDrag;
            beginDragEntry.callback.AddListener((data) => { OnCarousselStartDrag((PointerEventData)data); });
            trigger.triggers.Add(beginDragEntry);

            var onDragEntry = new EventTrigger.Entry();
            onDragEntry.eventID = EventTriggerType.Drag;
            onDragEntry.callback.AddListener((data) => { OnCarousselOnDrag((PointerEventData)data); });
            trigger.triggers.Add(onDragEntry);

            var endDragEntry = new EventTrigger.Entry();
            endDragEntry.eventID = EventTriggerType.EndDrag;
            endDragEntry.callback.AddListener((data) => { OnCarousselEndDrag((PointerEventData)data); });
            trigger.triggers.Add(endDragEntry);

            var pointerDownEntry = new EventTrigger.Entry();
            pointerDownEntry.eventID = EventTriggerType.PointerDown;
            pointerDownEntry.callback.AddListener((data) => { OnCarousselPointerDown((PointerEventData)data); });
            trigger.triggers.Add(pointerDownEntry);

            var pointerUpEntry = new EventTrigger.Entry();
            pointerUpEntry.eventID = EventTriggerType.PointerUp;
            pointerUpEntry.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
            trigger.triggers.Add(pointerUpEntry);

            // The button's own click also navigates, unless the current press has already become a
            // hold.
            GetComponent<Button>().onClick.AddListener(OnButtonClicked);
        }

        /// <summary>
        /// Runs from the hold coroutine after CLICK_THRESHOLD seconds. It marks the press as a
        /// hold, which blocks navigation on release. It calls the handler's hold action only if the
        /// pointer has not moved past the drag dead zone.
        /// </summary>
        private void OnHold()
        {
            m_isHolding = true;
            if (m_canPlayRollOverSound && m_parentHomepageButtonHandler != null)
            {
                m_parentHomepageButtonHandler.OnHold(null);
                m_havePlayedRollOverSound = true;
            }
        }

        public void AddItem(ParentHomePagePayload.NewInfo info)
        {
            m_infoList.Add(info);

            LoadWebAssetRequest<Sprite> item = new LoadWebAssetRequest<Sprite>();
            // The image URL is the CDN root, then "/", then the entry's relative image path.
            item.m_url = WebServicesWrapper.instance.GetDomainWithKey("cdn_root_url") + "/" + info.html5_image;
            item.m_callback = OnSpriteLoaded;
            m_pendingDownloadList.Add(item, info);
            WebServicesWrapper.instance.GetAsset<Sprite>(item);
        }

        public void SetUpEventHandler()
        {
            // Clearing the down, up and hold actions removes any handlers assigned elsewhere, so
            // that only OnHold reacts to a hold on this object.
            m_parentHomepageButtonHandler = GetComponent<ParentHomepageButtonHandler>();
            m_pointerEventHandler = GetComponent<PointerEventHandler>();
            if (m_pointerEventHandler != null)
            {
                m_pointerEventHandler.OnPointerDownAction = null;
                m_pointerEventHandler.OnPointerUpAction = null;
                m_pointerEventHandler.OnHoldAction = null;
                m_pointerEventHandler.OnHoldAction += OnHold;
            }
        }

        private void OnSpriteLoaded(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
        { 
            if (isSuccess == true && assetLoaded != null)
            {
                // Only successful downloads are recorded here, so m_loadedSprites.Count is the
                // number of pages the arrows can reach.
                m_loadedSprites.Add(assetLoadRequest, assetLoaded);

                BundleStorage.GetGameObjectCallback carrousselButtonCallback = delegate (bool success, GameObject goLoaded, AssetBundleRequest request)
                {
                    goLoaded.transform.SetParent(m_scrollContainer.transform, false);

                    if (goLoaded.transform.FindChild("Image") != null)
                    {
                        Image image = goLoaded.transform.FindChild("Image").GetComponentInChildren<Image>();
                        image.sprite = assetLoaded;
                        image.preserveAspect = true;
                    }
                    else
                    {
                        Debug.LogError("Can't find Image component for CarrouselButton!");
                    }
                    

                    int indexInfo = m_infoList.IndexOf(m_pendingDownloadList[assetLoadRequest]);
                    if (indexInfo > -1)
                    {
                        // Insertion keeps thumbnails in payload order, whatever order the
                        // downloads finish in; insertPosition counts the placed indices smaller
                        // than this one. With indices 0 and 2 already placed, index 1 gets
                        // position 1, so m_sortHelper becomes 0, 1, 2 and the thumbnail becomes
                        // the second child.
                        int insertPosition = 0;
                        for (int i = 0; i < m_sortHelper.Count; i++)
                        {
                            if (indexInfo <= m_sortHelper[i])
                            {
                                break;
                            }

                            insertPosition++;
                        }

                        m_sortHelper.Insert(insertPosition, indexInfo);

                        goLoaded.transform.SetSiblingIndex(insertPosition);
                    }

                    // Adds one page dot for each placed thumbnail; the dot arrives asynchronously.
                    PopulatePageMarkers();
                };

                BundleStorage.instance.GetInstantiatedGameObject(WHATS_NEW_THUMBNAIL_PATH,
                    carrousselButtonCallback, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
            }
            else
            {
                Debug.LogError("Could not fetch sprite from: " + assetLoadRequest.m_url);
            }
        }

        private void PopulatePageMarkers()
        {
            BundleStorage.GetGameObjectCallback carrousselDotCallback = delegate (bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
            {
                // Each new dot starts in the inactive colour. UpdatePagePosition then
                // re-highlights the current page, because the dot count has changed.
                Image dotImage = assetLoaded.GetComponent<Image>();
                dotImage.color = m_anotherPagesColor;
                assetLoaded.transform.SetParent(m_pageMarkersContainer.transform, false);
                m_pageMarkers.Add(dotImage);
                UpdatePagePosition();
            };

            BundleStorage.instance.GetInstantiatedGameObject(WHATS_NEW_DOT_PATH,
                    carrousselDotCallback, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        private void OnRightClicked()
        {
            int oldPage = m_currentPage;
            m_currentPage++;
            // Clamps at the last loaded page, and with no loaded sprites the page stays 0 and
            // nothing moves. At the last page the clamp still refreshes the position, so a drag
            // past the end snaps back.
            if (m_currentPage >  m_loadedSprites.Count - 1)
            {
                m_currentPage = Mathf.Max(0, m_loadedSprites.Count - 1);
                if (m_loadedSprites.Count > 0)
                {
                    UpdatePagePosition();
                }
            }
            else if(oldPage != m_currentPage)
            {
                UpdatePagePosition();
            }              
        }       
        
        private void OnLeftClicked()
        {
            int oldPage = m_currentPage;
            m_currentPage--;
            // At page 0 the page stays 0, but the position is still refreshed, which snaps a drag
            // back to the first page.
            if (m_currentPage < 0)
            {
                m_currentPage = 0;
                UpdatePagePosition();
            }
            else if (oldPage != m_currentPage)
            {
                UpdatePagePosition();
            }
        }       

        private void UpdatePagePosition()
        {
            foreach(Image image in m_pageMarkers)
            {
                image.color = m_anotherPagesColor;
            }

            // Dots are highlighted counting from the end: with 3 loaded sprites, page 0 lights dot
            // 2 and page 2 lights dot 0. While fewer dots than needed have been instantiated, both
            // the highlight and the scroll are skipped until a later dot arrives.
            if(m_loadedSprites.Count - m_currentPage - 1 < m_pageMarkers.Count)
            {
                m_pageMarkers[m_loadedSprites.Count - m_currentPage - 1].color = m_currentPageColor;
                (m_scrollContainer.transform as RectTransform).DOLocalMoveX(-m_currentPage * THUMBNAIL_WIDTH, CARROUSEL_TWEEN_TIME);
            }
        }

        private void OnButtonClicked()
        {
            if(!m_isHolding)
            {
                AnalyticsReceiver.instance.LogClickEvent(m_linkClickAnalyticsString, null, null);
                GoToCurrentPageLink();
            }
        }

        /// <summary>
        /// Each press resets the hold and sound state and restarts the hold timer; OnPointerUp
        /// stops the timer by name if the press is released early.
        /// </summary>
        private void OnCarousselPointerDown(PointerEventData pointerEventData)
        {
            m_isHolding = false;
            m_canPlayRollOverSound = true;
            m_havePlayedRollOverSound = false;
            StartCoroutine("ButtonClickedCheckHold");
        }

        private void OnCarousselStartDrag(PointerEventData pointerEventData)
        {
            m_isDragging = true;
            m_initialPosition = pointerEventData.position;
        }

        private void OnCarousselOnDrag(PointerEventData pointerEventData)
        {
            // Moving more than 50 pixels horizontally from the drag start disables the hold sound
            // for this press.
            float mouseDelta = pointerEventData.position.x - m_initialPosition.x;

            const float DEAD_ZONE = 50.0f;
            if (Mathf.Abs(mouseDelta) > DEAD_ZONE)
            {
                m_canPlayRollOverSound = false;
            }
        }

        private void OnCarousselEndDrag(PointerEventData pointer)
        {
            m_isDragging = false;
            float mouseDelta = pointer.position.x - m_initialPosition.x;

            const float DEAD_ZONE = 50.0f;
            // A drag beyond 50 pixels turns the page, unless the hold sound has already played.
            // Dragging right (positive delta) goes to the previous page and dragging left goes to
            // the next. Shorter drags snap back.
            if (Mathf.Abs(mouseDelta) > DEAD_ZONE && !m_havePlayedRollOverSound)
            {
                //user dragging
                if (mouseDelta > 0)
                {
                    OnLeftClicked();
                }
                else
                {
                    OnRightClicked();
                }
            }
            else
            {
                //reset to original position
                UpdatePagePosition();
            }
        }

        private void OnPointerUp(PointerEventData pointerEventData)
        {
            // Releasing before CLICK_THRESHOLD cancels the timer, so OnHold never runs and the
            // release counts as a tap.
            StopCoroutine("ButtonClickedCheckHold");
            if (!m_isDragging && !m_isHolding)
            {
                GoToCurrentPageLink();
            }
        }

        private IEnumerator ButtonClickedCheckHold()
        {
            yield return new WaitForSeconds(CLICK_THRESHOLD);
            OnHold();
        }

        private void GoToCurrentPageLink()
        {
            // Maps the page through m_sortHelper to its payload entry; does nothing if that page
            // has no placed thumbnail yet.
            if (m_currentPage >= 0 && m_currentPage < m_sortHelper.Count)
            {
                Transmitter.instance.Send(new LoadSceneSC(m_infoList[m_sortHelper[m_currentPage]].link));
            }
        }

        /// <summary>
        /// Converts string in Hex format to a Unity based color format
        /// </summary>
        /// <param name="hex">string : Hex valid format. Ex: FF22AA, 0xFF22AA, #FF22AA</param>
        /// <returns>Color</returns>
        private Color HexToColor(string hex)
        {
            // After stripping, the string needs six or eight hex digits; the optional last pair is
            // alpha, which defaults to 255. For "0x336699CC", alpha becomes 0xCC, which is 204.
            hex = hex.Replace("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);
            byte alpha = 0xFF;
            byte red = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte green = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte blue = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            if (hex.Length == 8)
            {
                alpha = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            }

            return new Color32(red, green, blue, alpha);
        }

        /// <summary>
        /// Reads the dynamic parameters attached to this button. A non-empty sound_hold sends a
        /// DynamicPageLoadSoundSC carrying this object's name and the sound id, and
        /// ParentHomepage.HandleSC handles that command by preloading the clip. analytics_click
        /// sets the string that OnButtonClicked logs.
        /// </summary>
        public virtual void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            if( dynamic_parameters.ContainsKey("sound_hold") )
            {
                m_soundUniqueId = dynamic_parameters["sound_hold"];
                if( m_soundUniqueId != string.Empty)
                {
                    Transmitter.instance.Send(new DynamicPageLoadSoundSC(gameObject.name, m_soundUniqueId));
                }
            }

            if(dynamic_parameters.ContainsKey("analytics_click"))
            {
                m_linkClickAnalyticsString = dynamic_parameters["analytics_click"];
            }
        }
    }
}
