/*
 * Shows the user's daily and total ticket counts. It lays the daily tickets out as numbered ticket
 * prefabs with tally marks, 25 to a page, with a dot carousel for paging, and speaks numbers from
 * downloaded voice-over clips. Awake requests usage statistics, and OnUsageStatisticsLoaded stores
 * the counts, finds the layout areas and starts SetupCountByArea, which builds the dots and draws
 * page 0 through UpdatePageTickets. The count-by buttons restart StartCounting, which redraws
 * tickets in groups and waits on each group's audio. m_isCounting and m_ticketsLoaded gate
 * carousel and hold input, while m_currentPage and m_totalPages track the dots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.UserData;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UsageStatistics;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.AboutMe
{
    /// <summary>
    /// Page controller that overrides the base page hooks: button wiring by child name in
    /// SetupPointerEventHandler and the asset list in OnReceivedData.
    /// </summary>
    public class MyTicketsLandingPage : BasePageWithParameters
    {
        #region SceneCaching Constants
        /// <summary>
        /// Selects which entry of the GetAssets payload map becomes m_audioAssets.
        /// </summary>
        private const string ASSETS_KEY       = "MyTickets";
        /// <summary>
        /// Endpoint name requested in Awake; its payload carries the daily "tickets_earned" count.
        /// </summary>
        private const string USAGE_STATISTICS = "user_get_usage_statistics";
        private const string TICKET_PREFAB    = "Ticket";
        private const string TALLY_PREFAB     = "Tally";
        private const string DOT_PREFAB       = "CarouselDot";
        /// <summary>
        /// Used for the dot count in SetupCountByArea, for page breaks in StartCounting, for ticket
        /// numbering in UpdatePageTickets and for the page-loaded check.
        /// </summary>
        private const int TICKETS_PER_PAGE    = 25; // Currently 25 per page is hardcoded by Design so don't modify this
        /// <summary>
        /// A new tally row prefab is loaded every fifth tick, and the column to show within a row
        /// is picked with the tick count modulo 5.
        /// </summary>
        private const int TICKS_PER_ROW       = 5;
        #endregion

        #region Audio Constants
        /// <summary>
        /// Prefixed only onto the unique ids of preloaded sounds; the keys looked up in
        /// m_audioAssets are the bare names.
        /// </summary>
        private const string AUDIO_PREFIX     = "my_tickets_";
        private const string YOU_HAVE_VO      = "you_have";           // "You have "
        private const string TICKETS_VO       = "tickets";            // "tickets"
        /// <summary>
        /// GetTicketNumberParamObjects joins this prefix or the total one with a number up to 100
        /// or a whole hundred, such as 200, to form a clip key.
        /// </summary>
        private const string DAILY_VO         = "daily_";             // "daily_XXXXX i.e. daily_20 or daily_500
        private const string TOTAL_VO         = "total_";             // "total_XXXXX i.e. total_30 or total_1000
        private const string NO_NEW_TICKETS_VO= "no_tickets_earned";  // "You have not earned any new tickets today."
        private const string HUNDRED          = "hundred";            // "hundred"
        private const string THOUSAND         = "thousand";           // "thousand"
        /// <summary>
        /// Shop clip keys, each preloaded in PreloadAudioButtons under AUDIO_PREFIX plus the key.
        /// </summary>
        private const string MY_AVATAR_VO     = "avatar_shop";
        private const string MY_ROOM_VO       = "furniture_shop";
        private const string MY_HAMSTER_VO    = "hamster_shop";
        private const string MY_AQUARIUM_VO   = "aquarium_shop";
        #endregion

        #region SceneCaching Adjustments
        /// <summary>
        /// Assigned as the avatar link's name when the chosen clothing store is male.
        /// </summary>
        private const string AVATAR_SHOP           = "BoysClothing";
        private const string FURNITURE_SHOP        = "FurnitureShopLanding";
        private const string HAMSTER_SHOP          = "HamsterShop";
        private const string AQUARIUM_SHOP         = "AquariumShop";
        #endregion

        #region Buttons' Name
        /// <summary>
        /// Every button name below is matched against child.name in SetupPointerEventHandler; a
        /// child with any other name gets no handler.
        /// </summary>
        private const string BACK_BUTTON           = "BackButton";
        private const string ONE_TICKET_BUTTON     = "Count By (1)";
        private const string TWO_TICKETS_BUTTON    = "Count By (2)";
        private const string FIVE_TICKETS_BUTTON   = "Count By (5)";
        private const string TEN_TICKETS_BUTTON    = "Count By (10)";
        private const string TOTAL_TICKETS_BUTTON  = "TotalTickets";
        private const string LEFT_CAROUSEL_BUTTON  = "LeftArrow";
        private const string RIGHT_CAROUSEL_BUTTON = "RightArrow";
        #endregion

        #region UI Members
        /// <summary>
        /// Number of dots created so far, raised in OnDotLoaded and set to 0 by a complete
        /// ClearCountByArea; the newest page index is m_totalPages - 1.
        /// </summary>
        private int m_totalPages = 1;

        /// <summary>
        /// Found once in Awake by fixed hierarchy paths and written once the statistics arrive.
        /// </summary>
        private TextMeshProUGUI m_totalTicketsText;
        private TextMeshProUGUI m_dailyTicketsText;

        /// <summary>
        /// Set only in OnUsageStatisticsLoaded, and both fall back to 0 if reading either one
        /// throws.
        /// </summary>
        private int m_totalTickets = 0;
        private int m_dailyTickets = 0;

        /// <summary>
        /// Layout containers found in OnUsageStatisticsLoaded; dot children are addressed by page
        /// index in SetCarouselDot.
        /// </summary>
        private GameObject m_ticketArea;
        private GameObject m_tallyArea;
        private GameObject m_dotsArea;

        /// <summary>
        /// Captured and hidden when their handlers are wired, and shown again only by
        /// SetCarouselDot.
        /// </summary>
        private GameObject m_leftCarousel;
        private GameObject m_rightCarousel;

        /// <summary>
        /// Written into the normal, highlighted and pressed states of a dot button together so the
        /// dot looks the same whatever its state.
        /// </summary>
        private readonly Color SELECTED_COLOR   = new Color32(255, 126, 0, 255);
        private readonly Color UNSELECTED_COLOR = new Color32(219, 219, 219, 255);

        // State Machine
        private bool m_yieldCountBy = false;
        /// <summary>
        /// True while StartCounting runs; while set, arrows, dots and the total-tickets hold are
        /// ignored.
        /// </summary>
        private bool m_isCounting   = false;
        /// <summary>
        /// Cleared at the start of UpdatePageTickets and set again once the ticket area holds a
        /// full page or the remainder count.
        /// </summary>
        private bool m_ticketsLoaded= false;
        /// <summary>
        /// Index of the highlighted dot and of the page UpdatePageTickets draws.
        /// </summary>
        private int m_currentPage   = 0;
        #endregion

        #region Audio Members
        /// <summary>
        /// Keeps the running count-by enumerator so that the next press can stop it before starting
        /// another.
        /// </summary>
        private IEnumerator m_countByCoroutine;
        /// <summary>
        /// Configs returned by the last PlayPlaylist, stopped and released before any new playlist
        /// starts.
        /// </summary>
        private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();
        /// <summary>
        /// Maps a voice-over key to a clip path that is appended to m_contentURL.
        /// </summary>
        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Replaced in Awake by the content root URL from WebServicesWrapper.
        /// </summary>
        private string m_contentURL = "https://test-content.example";
        #endregion

        /// <summary>
        /// Bundle path passed to BundleStorage for every ticket, tally and dot prefab.
        /// </summary>
        private readonly string PREFAB_NAME = "Pages/MyTicketsUI";

        #region Data Members
        /// <summary>
        /// m_oldTimer is fixed at Time.time in Awake. m_timer starts there and drops by one each
        /// frame of an audio wait, so a wait gives up after 301 frames: after n decrements m_timer
        /// is m_oldTimer - n, which is below m_oldTimer - 300 only once n reaches 301.
        /// </summary>
        private float m_timer;
        private float m_oldTimer;
        #endregion

        #region Base Class Implementation
        protected override void Awake()
        {
            base.Awake();
            // The baseline is captured only here and every later reset of m_timer goes back to it.
            m_oldTimer = UnityEngine.Time.time;

            // Clip paths in PreloadAudioButtons and GetTicketNumberParamObjects are built by
            // prefixing this root.
            m_contentURL = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);

            // If either path is missing, FindChild returns null and the GetComponent call throws.
            m_totalTicketsText = base.transform.FindChild("Content/MainContainer/TopBarUI/ButtonWithParameters/TotalTickets/Tickets").GetComponent<TextMeshProUGUI>();
            m_dailyTicketsText = base.transform.FindChild("Content/MainContainer/MainPageUI/CountByUI/TicketsToday/TicketsLabel").GetComponent<TextMeshProUGUI>();

            // Only the success callback is supplied; the statistics reply drives the whole layout
            // setup through OnUsageStatisticsLoaded.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UsageStatisticsPayload>>
                (USAGE_STATISTICS, null, OnUsageStatisticsLoaded, null, null, 2);
        }

        /// <summary>
        /// Reads both counts, writes them to the labels, finds the ticket, tally and dot
        /// containers, renames the avatar link and starts SetupCountByArea. The containers are
        /// first assigned here, so no clearing or counting works before this reply arrives.
        /// </summary>
        private void OnUsageStatisticsLoaded(CYDAVIKWebServicesResponse<UsageStatisticsPayload> p_response)
        {
            try
            {
                // Any exception in these two reads, such as a missing "tickets_earned" entry or a
                // null payload, falls to the catch and zeroes both counts.
                m_totalTickets = UserDataManager.instance.GetCurrentUser().m_points.Value;
                m_dailyTickets = p_response.m_payload.m_daily["tickets_earned"];
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError("Could not read daily or total tickets. Defaulting to zero");
                m_totalTickets = 0;
                m_dailyTickets = 0;
            }

            m_totalTicketsText.text = m_totalTickets.ToString();
            m_dailyTicketsText.text = m_dailyTickets.ToString();

            // The container lookups happen after the labels are written, so a missing path here
            // throws after the counts are already shown.
            m_ticketArea = base.transform.FindChild("Content/MainContainer/MainPageUI/CountByUI/MainContainer/TicketCount/TicketArea").gameObject;
            m_tallyArea  = base.transform.FindChild("Content/MainContainer/MainPageUI/CountByUI/MainContainer/TicketCount/TicksArea").gameObject;
            m_dotsArea   = base.transform.FindChild("Content/MainContainer/MainPageUI/CountByUI/PagesCount").gameObject;

            // Runs once, while the avatar link still carries the BoysClothing name its lookup path
            // expects.
            SelectBoyOrGirlClothingShop();
            StartCoroutine(SetupCountByArea());
        }

        /// <summary>
        /// Wires each child by exact name. The two arrows are stored and hidden at once, the
        /// total-tickets button responds to a hold rather than a tap, and the back button sends a
        /// native back message.
        /// </summary>
        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            switch (child.name)
            {
                case ONE_TICKET_BUTTON:
                    pointerEventHandler.OnTapAction += OnOneButtonPress;
                    break;

                case TWO_TICKETS_BUTTON:
                    pointerEventHandler.OnTapAction += OnTwoButtonPress;
                    break;

                case FIVE_TICKETS_BUTTON:
                    pointerEventHandler.OnTapAction += OnFiveButtonPress;
                    break;

                case TEN_TICKETS_BUTTON:
                    pointerEventHandler.OnTapAction += OnTenButtonPress;
                    break;

                case LEFT_CAROUSEL_BUTTON:
                    m_leftCarousel = child;
                    m_leftCarousel.SetActive(false);
                    pointerEventHandler.OnTapAction += OnLeftCarouselButtonPress;
                    break;

                case RIGHT_CAROUSEL_BUTTON:
                    m_rightCarousel = child;
                    m_rightCarousel.SetActive(false);
                    pointerEventHandler.OnTapAction += OnRightCarouselButtonPress;
                    break;

                case TOTAL_TICKETS_BUTTON:
                    pointerEventHandler.OnHoldAction += OnTotalTicketsButtonHold;
                    break;

                case BACK_BUTTON:
                    pointerEventHandler.OnTapAction  += OnBackButtonClicked;
                    break;
            }
        }

        /// <summary>
        /// Takes the MyTickets entry of the asset map when a payload arrived; otherwise the
        /// previous, initially empty, map stays. PreloadAudioButtons runs either way, so the
        /// loading indicator is always hidden.
        /// </summary>
        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if(data.m_payload != null)
            {
                GetAssetsPayload getAssetsPayload = data.m_payload;
                m_audioAssets = getAssetsPayload.m_assets[ASSETS_KEY];
            }

            else
                UnityEngine.Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);

            PreloadAudioButtons();
        }
        #endregion

        #region Button Events
        /// <summary>
        /// Stops any earlier count and clears m_isCounting before starting a fresh count by 1; the
        /// other count-by handlers repeat this with their own increment.
        /// </summary>
        private void OnOneButtonPress()
        {
            if (m_countByCoroutine != null)
                StopCoroutineAndReset(m_countByCoroutine);

            m_countByCoroutine = StartCounting(1);
            StartCoroutine(m_countByCoroutine);
        }

        /// <summary>
        /// Same restart sequence as the one-button handler, counting in steps of 2.
        /// </summary>
        private void OnTwoButtonPress()
        {
            if (m_countByCoroutine != null)
                StopCoroutineAndReset(m_countByCoroutine);

            m_countByCoroutine = StartCounting(2);
            StartCoroutine(m_countByCoroutine);
        }

        /// <summary>
        /// Same restart sequence, counting in steps of 5.
        /// </summary>
        private void OnFiveButtonPress()
        {
            if (m_countByCoroutine != null)
                StopCoroutineAndReset(m_countByCoroutine);

            m_countByCoroutine = StartCounting(5);
            StartCoroutine(m_countByCoroutine);
        }

        /// <summary>
        /// Same restart sequence, counting in steps of 10.
        /// </summary>
        private void OnTenButtonPress()
        {
            if (m_countByCoroutine != null)
                StopCoroutineAndReset(m_countByCoroutine);

            m_countByCoroutine = StartCounting(10);
            StartCoroutine(m_countByCoroutine);
        }
        #endregion

        #region Normal Calls
        /// <summary>
        /// The single frame after the complete clear lets Unity finish the deferred Destroy calls
        /// before new dots are added, so dot child indexes line up with page numbers.
        /// </summary>
        private IEnumerator SetupCountByArea()
        {
            // This method is called when the area is initialized Before any CountBy calls
            // It's used to simulate the Design when tickets from other days are available.
            ClearCountByArea(true);
            yield return null;

            // With 53 daily tickets this gives ceil(53 / 25) = 3 dots; with 0 it gives none, so
            // SetCarouselDot hides both arrows and UpdatePageTickets adds no tickets.
            int pages = UnityEngine.Mathf.CeilToInt((float)m_dailyTickets / TICKETS_PER_PAGE);
            for(int i = 0; i < pages; i++)
                yield return AddCarouselDot();

            yield return null;
            // After the complete clear m_currentPage is 0, so the unselect step in SetCarouselDot
            // touches the same dot that is then selected.
            SetCarouselDot(0);
            StartCoroutine(UpdatePageTickets());
        }

        /// <summary>
        /// Redraws the daily tickets from 1 upward in groups of the increment, speaking each
        /// running total and waiting for that speech before the next group. Example with 7 tickets
        /// by 5: the first group places 1 to 5 and says 5, the second places 6 and 7, stops at 7
        /// and says 7.
        /// </summary>
        private IEnumerator StartCounting(int increment)
        {
            // Yields first, so a handler that stopped the previous run returns before this run
            // touches shared state.
            yield return null;
            m_isCounting = true;

            UnityAudioPlayerController.instance.StopAllSounds();
            m_timer = m_oldTimer;

            // The complete clear removes every dot and zeroes the page counters; one dot is then
            // added for the first page.
            ClearCountByArea(true);

            // If the user has no daily tickets, inform about it and don't start counting.
            if (m_dailyTickets == 0)
            {
                // The preloaded clip's finish callback is ResetAndUnmute, which is what clears
                // m_isCounting after this early exit.
                UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + NO_NEW_TICKETS_VO);
                yield break;
            }

            // Awaited so that m_totalPages is already 1 when page 0 is selected.
            yield return AddCarouselDot();

            yield return null;
            SetCarouselDot(0);

            int ticketsInPage       = 0;
            int currentTickCount    = 0;
            int ticketNumber        = 0;
            GameObject currentTick  = this.gameObject; // This is a temporary initialization so we avoid needing to validate if the tick
                                                       // currentTick has been initialized when calling setactive(bool) on it's children
            for(int i = 1; i <= m_dailyTickets; i += increment)
            {
                // If it's the first ticket on the page, or the last ticket(s) on the previous page, create a new one.
                if (ticketsInPage >= TICKETS_PER_PAGE)
                {
                    // Handles a page that filled on the last ticket of the previous group: with
                    // increment 5, ticket 25 is the group's final ticket, so the break comes here
                    // before ticket 26.
                    ClearCountByArea(false);
                    ticketsInPage -= TICKETS_PER_PAGE;
                    yield return AddCarouselDot();
                    SetCarouselDot(m_totalPages - 1);
                }

                for (int j = 0; j < increment; j++)
                {
                    // Load the Ticket
                    string finalValue = (i + j).ToString();

                    // finalValue is declared inside the loop, so each callback writes its own
                    // ticket number even though it runs after the loop variables move on.
                    BundleStorage.GetGameObjectCallback OnTicketLoaded = (isSuccess, gameObject, request) =>
                    {
                        if (!isSuccess)
                            return;

                        gameObject.transform.SetParent(m_ticketArea.transform, false);
                        gameObject.GetComponentInChildren<TextMeshProUGUI>().text = finalValue;
                    };

                    // Execution resumes only after the ticket has been loaded and parented,
                    // keeping ticket order in the area equal to load order.
                    yield return BundleStorage.instance.WaitForGameObject(
                        PREFAB_NAME, OnTicketLoaded, TICKET_PREFAB, this);

                    // Counts tickets on the visible page; the subtractions keep it below 25 after
                    // each page break.
                    ticketsInPage++;

                    // If we have the number of tickets that are per page, we need to create a new Ticket Area.
                    if (ticketsInPage >= TICKETS_PER_PAGE && j < increment - 1)
                    {
                        // Handles a page that fills in the middle of a group: with increment 10,
                        // ticket 25 is reached at j = 4, so tickets 26 to 30 of that group go to a
                        // new page and dot.
                        ClearCountByArea(false);
                        ticketsInPage -= TICKETS_PER_PAGE;
                        yield return AddCarouselDot();
                        SetCarouselDot(m_totalPages - 1);
                    }

                    // Load the Tally, done after the Ticket so the order of the Area is respected
                    if ((currentTickCount % TICKS_PER_ROW) == 0)
                    {
                        // The new row replaces currentTick and starts with all its columns hidden,
                        // so only ticked columns show.
                        BundleStorage.GetGameObjectCallback OnTallyLoaded = (isSuccess, gameObject, request) =>
                        {
                            if (!isSuccess)
                                return;

                            currentTick = gameObject;
                            currentTick.transform.SetParent(m_tallyArea.transform, false);

                            // Invalidate the row
                            if ((currentTickCount % TICKS_PER_ROW) == 0)
                                foreach (Transform child in currentTick.transform)
                                    child.gameObject.SetActive(false);
                        };
                        yield return BundleStorage.instance.WaitForGameObject(
                            PREFAB_NAME, OnTallyLoaded, TALLY_PREFAB, this);
                    }

                    // Validate the current Column
                    if (currentTick != null)
                        currentTick.transform.GetChild(currentTickCount % 5).gameObject.SetActive(true);

                    // Counts ticks across all pages; because 25 is a multiple of 5, every new page
                    // starts on a fresh tally row.
                    currentTickCount++;

                    // Stops partway through a group once the last daily ticket is placed.
                    if ((i + j) >= m_dailyTickets)
                        break;
                }

                // Running total for the voice-over, clamped to the daily count: 7 tickets by 5
                // speak 5, then 10 clamped to 7.
                ticketNumber += increment;
                if(ticketNumber > m_dailyTickets)
                    ticketNumber = m_dailyTickets;

                // With no audio map the group is not awaited, so the loop moves straight on to the
                // next group.
                if (m_audioAssets == null || m_audioAssets.Count == 0)
                {
                    UnityEngine.Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                }

                else
                {
                    // Clear an older playlist
                    for(int j = 0; j < currentSoundConfigs.Count; j ++)
                    {
                        // Only configs the player still knows are stopped and released; the list
                        // is then emptied either way.
                        if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[j].m_uniqueId) != null)
                        {
                            UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[j].m_uniqueId);
                            UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[j].m_uniqueId);
                        }
                    }

                    currentSoundConfigs.Clear();
                    // Daily clips play on the effect channel, and CountByAudioFinished ends the
                    // wait below.
                    currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(
                        GetTicketNumberParamObjects(ticketNumber, true, AudioGroupType.EFFECT_AUDIO), CountByAudioFinished));

                    // Waits until the playlist callback clears the flag or the frame counter runs
                    // out, whichever comes first.
                    m_yieldCountBy = true;
                    while (m_yieldCountBy)
                    {
                        m_timer --;
                        if (m_timer < (m_oldTimer - 300f)) // 300 to exceed before giving true or false for sound finishing.
                        {
                            m_yieldCountBy = false;
                            m_timer = m_oldTimer;
                        }
                        yield return null;
                    }
                }
            }
            // Reached only after every group has been placed; stopping the coroutine early leaves
            // the flag to the stopper.
            m_isCounting = false;
        }

        /// <summary>
        /// Ends the current wait in StartCounting whether or not playback succeeded, and resets the
        /// timer for the next wait.
        /// </summary>
        private void CountByAudioFinished(bool success)
        {
            m_timer = m_oldTimer;
            m_yieldCountBy = false;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame in Unity, so the children still count until
        /// then. A partial clear keeps the dots and page counters; a complete clear also destroys
        /// the dots and zeroes both page counters.
        /// </summary>
        private void ClearCountByArea(bool completeClear = false)
        {
            foreach (Transform child in m_ticketArea.transform)
                Destroy(child.gameObject);

            foreach (Transform child in m_tallyArea.transform)
                Destroy(child.gameObject);

            if(completeClear)
            {
                foreach (Transform child in m_dotsArea.transform)
                    Destroy(child.gameObject);

                m_currentPage = 0;
                m_totalPages  = 0;
            }
        }
        #endregion

        #region Bottom Carousel
        /// <summary>
        /// Ignored while counting or before the page finished loading. StopAllCoroutines stops any
        /// page drawing still running on this behaviour before the previous page is drawn; at page
        /// 0 SetCarouselDot logs and keeps the page, and that page is drawn again.
        /// </summary>
        private void OnLeftCarouselButtonPress()
        {
            if (m_isCounting == true || m_ticketsLoaded == false)
                return;

            StopAllCoroutines();
            SetCarouselDot(m_currentPage - 1);
            StartCoroutine(UpdatePageTickets());
        }

        /// <summary>
        /// Mirror of the left arrow, moving one page forward; the last page stays selected and is
        /// drawn again.
        /// </summary>
        private void OnRightCarouselButtonPress()
        {
            if (m_isCounting == true || m_ticketsLoaded == false)
                return;

            StopAllCoroutines();
            SetCarouselDot(m_currentPage + 1);
            StartCoroutine(UpdatePageTickets());
        }

        /// <summary>
        /// The flag is set before OnDotLoaded runs, so the wait ends even when loading fails; a
        /// failed dot just does not raise m_totalPages.
        /// </summary>
        private IEnumerator AddCarouselDot()
        {
            bool loaded = false;
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, (isSuccess, _gameObject, request) => 
                { loaded = true; OnDotLoaded(isSuccess, _gameObject, request); }, DOT_PREFAB, this);
            while (loaded == false)
                yield return null;
        }

        /// <summary>
        /// temp captures m_totalPages before the increment, so each dot's click selects its own
        /// index; the third dot created captures 2.
        /// </summary>
        private void OnDotLoaded(bool isSuccess, GameObject gameObject, CYDAVIK.Assets.V2.AssetBundleRequest request)
        {
            if (!isSuccess)
                return;
            GameObject carouselDot = gameObject;

            carouselDot.transform.SetParent(m_dotsArea.transform, false);
            int temp = m_totalPages;
            carouselDot.GetComponent<Button>().onClick.AddListener(() =>
            {
                if (m_isCounting == true || m_ticketsLoaded == false)
                    return;

                SetCarouselDot(temp);
                StartCoroutine(UpdatePageTickets());
            });

            ColorBlock cb = carouselDot.GetComponent<Button>().colors;
            cb.pressedColor = cb.highlightedColor = cb.normalColor = UNSELECTED_COLOR;
            carouselDot.GetComponent<Button>().colors = cb;
            m_totalPages ++;
        }

        /// <summary>
        /// Zero pages hides both arrows; an index outside 0 to m_totalPages - 1 is logged and
        /// leaves the selection unchanged. Otherwise the old dot at m_currentPage is recoloured,
        /// the new one highlighted, and an arrow is hidden at either end.
        /// </summary>
        private void SetCarouselDot(int pos)
        {
            if (m_totalPages == 0)
            {
                m_leftCarousel.SetActive(false);
                m_rightCarousel.SetActive(false);
                return;
            }

            // Unselect
            if (pos < 0 || pos >= m_totalPages)
            {
                UnityEngine.Debug.Log("Invalid position selected in Dot Carousel");
                return;
            }

            ColorBlock cb;
            GameObject carouselDot = m_dotsArea.transform.GetChild(m_currentPage).gameObject;
            cb = carouselDot.GetComponent<Button>().colors;
            cb.pressedColor = cb.highlightedColor = cb.normalColor = UNSELECTED_COLOR;
            carouselDot.GetComponent<Button>().colors = cb;

            // Select
            m_currentPage = pos;
            carouselDot = m_dotsArea.transform.GetChild(pos).gameObject;
            cb = carouselDot.GetComponent<Button>().colors;
            cb.pressedColor = cb.highlightedColor = cb.normalColor = SELECTED_COLOR;
            carouselDot.GetComponent<Button>().colors = cb;


            // Validate Carousel arrows
            m_leftCarousel.SetActive(true);
            m_rightCarousel.SetActive(true);
            if (m_currentPage == 0)
                m_leftCarousel.SetActive(false);

            if (m_currentPage == (m_totalPages - 1))
                m_rightCarousel.SetActive(false);
        }

        /// <summary>
        /// Clears the page and draws the tickets for m_currentPage, numbering them from 25 times
        /// the page index plus 1 and adding tally marks as StartCounting does.
        /// </summary>
        private IEnumerator UpdatePageTickets()
        {
            ClearCountByArea(false);
            m_ticketsLoaded = false;

            // With 53 tickets, page 0 leaves 53 (capped to 25 below) and page 2 leaves 3, drawn as
            // tickets 51 to 53; with 20 tickets every page uses all 20.
            int ticketsInPage       = m_dailyTickets <= TICKETS_PER_PAGE? 
                                      m_dailyTickets : (m_dailyTickets - m_currentPage * TICKETS_PER_PAGE);
            int ticketsToAdd        = ticketsInPage <= TICKETS_PER_PAGE? 
                                      ticketsInPage : TICKETS_PER_PAGE;
            GameObject currentTick  = this.gameObject; // This is a temporary initialization so we avoid needing to validate if the tick
                                                       // currentTick has been initialized when calling setactive(bool) on it's children
            int currentTickCount    = 0;
            for (int i = 1; i <= ticketsToAdd; i ++)
            {
                // Load the Ticket
                string finalValue = (i + TICKETS_PER_PAGE * m_currentPage).ToString();

                BundleStorage.GetGameObjectCallback OnTicketLoaded = (isSuccess, gameObject, request) =>
                {
                    if (!isSuccess)
                        return;

                    gameObject.transform.SetParent(m_ticketArea.transform, false);
                    gameObject.GetComponentInChildren<TextMeshProUGUI>().text = finalValue;
                };

                yield return BundleStorage.instance.WaitForGameObject(
                    PREFAB_NAME, OnTicketLoaded, TICKET_PREFAB, this);


                // Load the Tally, done after the Ticket so the order of the Area is respected
                if ((currentTickCount % TICKS_PER_ROW) == 0)
                {
                    BundleStorage.GetGameObjectCallback OnTallyLoaded = (isSuccess, gameObject, request) =>
                    {
                        if (!isSuccess)
                            return;

                        currentTick = gameObject;
                        currentTick.transform.SetParent(m_tallyArea.transform, false);

                        // Invalidate the row
                        if ((currentTickCount % TICKS_PER_ROW) == 0)
                            foreach (Transform child in currentTick.transform)
                                child.gameObject.SetActive(false);
                    };
                    yield return BundleStorage.instance.WaitForGameObject(
                        PREFAB_NAME, OnTallyLoaded, TALLY_PREFAB, this);
                }

                // Validate the current Column
                if (currentTick != null)
                {
                    // The tick counter only advances when a row exists to mark.
                    currentTick.transform.GetChild(currentTickCount % 5).gameObject.SetActive(true);
                    currentTickCount ++;
                }

                // Only applies on page 0, since i never exceeds 25.
                if (i >= m_dailyTickets)
                    break;

                // This is so even though we don't render new content to a page, we know fully loaded all the items
                if (m_ticketArea.transform.childCount == TICKETS_PER_PAGE)
                    m_ticketsLoaded = true;
                else if (m_ticketArea.transform.childCount == m_dailyTickets % TICKETS_PER_PAGE)
                    m_ticketsLoaded = true;
            }
        }
        #endregion

        #region Sound Logic
        /// <summary>
        /// Hides the loading indicator before anything else, then preloads the no-new-tickets clip
        /// and the four shop clips under prefixed ids. A lookup of a key absent from the map throws
        /// at that line.
        /// </summary>
        private void PreloadAudioButtons()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null || m_audioAssets.Count == 0)
            {                
                UnityEngine.Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }

            SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();
            soundConfigParamObject.m_uniqueId       = AUDIO_PREFIX + NO_NEW_TICKETS_VO;
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[NO_NEW_TICKETS_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            // Finishing this clip runs ResetAndUnmute, which clears m_isCounting.
            soundConfigParamObject.m_finishedPlayingCallback = new Sound2D.SoundFinishedPlaying(ResetAndUnmute);
            UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);

            soundConfigParamObject                  = new SoundConfigParamObject();
            soundConfigParamObject.m_uniqueId       = AUDIO_PREFIX + MY_AVATAR_VO;
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[MY_AVATAR_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            soundConfigParamObject.m_finishedPlayingCallback  = new Sound2D.SoundFinishedPlaying(UnmuteCountBy);
            UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);

            soundConfigParamObject                  = new SoundConfigParamObject();
            soundConfigParamObject.m_uniqueId       = AUDIO_PREFIX + MY_ROOM_VO;
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[MY_ROOM_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            soundConfigParamObject.m_finishedPlayingCallback  = new Sound2D.SoundFinishedPlaying(UnmuteCountBy);
            UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);

            soundConfigParamObject                  = new SoundConfigParamObject();
            soundConfigParamObject.m_uniqueId       = AUDIO_PREFIX + MY_AQUARIUM_VO;
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[MY_AQUARIUM_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            soundConfigParamObject.m_finishedPlayingCallback  = new Sound2D.SoundFinishedPlaying(UnmuteCountBy);
            UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);

            soundConfigParamObject                  = new SoundConfigParamObject();
            soundConfigParamObject.m_uniqueId       = AUDIO_PREFIX + MY_HAMSTER_VO;
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[MY_HAMSTER_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            soundConfigParamObject.m_finishedPlayingCallback  = new Sound2D.SoundFinishedPlaying(UnmuteCountBy);
            UnityAudioPlayerController.instance.PreloadSound(soundConfigParamObject);
        }

        private void UnmuteCountBy(string soundUniqueID)
        {
        }

        /// <summary>
        /// Ignored with no audio map or while counting; with zero total tickets it plays the
        /// no-new-tickets clip instead. Otherwise it stops the previous playlist and plays "you
        /// have", the total's clips and "tickets". Example for 1299: you_have, total_1, thousand,
        /// total_200, total_99, tickets.
        /// </summary>
        private void OnTotalTicketsButtonHold()
        {
            if (m_audioAssets == null || m_audioAssets.Count == 0)
            {
                UnityEngine.Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }

            if (m_isCounting)
                return;

            // If user has no tickets, inform them
            if (m_totalTickets == 0)
            {
                UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + NO_NEW_TICKETS_VO);
                return;
            }

            for(int i = 0; i < currentSoundConfigs.Count; i++)
            {
                if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                {
                    UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                    UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
                }
            }

            currentSoundConfigs.Clear();

            List<SoundConfigParamObject> playlist = new List<SoundConfigParamObject> {};
            SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[YOU_HAVE_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            playlist.Add(soundConfigParamObject);

            // The default isDaily of false makes these total_ clips on the content channel.
            playlist.AddRange(GetTicketNumberParamObjects(m_totalTickets));

            soundConfigParamObject = new SoundConfigParamObject();
            soundConfigParamObject.m_pathToClip     = m_contentURL + m_audioAssets[TICKETS_VO];
            soundConfigParamObject.m_isPlayOnAwake  = false;
            soundConfigParamObject.m_groupType      = AudioGroupType.CONTENT_AUDIO;
            playlist.Add(soundConfigParamObject);

            currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(playlist, OnPlaylistFinished));
        }

        /// <summary>
        /// Sends a native back-button message through Transmitter rather than closing the page
        /// here.
        /// </summary>
        private void OnBackButtonClicked()
        {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        }

        /// <summary>
        /// Renames the avatar link for the chosen store; when the store is neither male nor female
        /// the name is unchanged and a log is written.
        /// </summary>
        private void SelectBoyOrGirlClothingShop()
        {
            GameObject avatarLink = base.transform.FindChild("Content/MainContainer/MainPageUI/RightSideRailUI/Links/ButtonWithParameters/BoysClothing").gameObject;

            if (UserDataManager.instance.GetChosenClothingStore() == UserDataPayload.ChosenClothingStore.MALE)
                avatarLink.name = AVATAR_SHOP;
            else if (UserDataManager.instance.GetChosenClothingStore() == UserDataPayload.ChosenClothingStore.FEMALE)
                avatarLink.name = "GirlsClothing";
            else
                UnityEngine.Debug.Log("Could not find user data!");
        }

        /// <summary>
        /// Based on the current implementation of how the numbers are audio recorded and delivered as a backend string response,
        /// this method aplies a heuristic depth method, to extract how many SoundConfigParamObjects are needed to
        /// format the number string and then play it.
        /// 
        /// <para>
        /// The idea is to utilize recursibility. It first extracts the Thousands, then the Hundreds, finishing using the
        /// 2 digit formats we already have and that were given by the backend.
        /// </para>
        /// 
        /// <para>
        /// An example could be the string "one thousand two hundred ninety-nine", contructed of 4 different SoundConfigParamObjects
        /// ("one thousand"  + "two hundred" + "ninety" + "nine"). Format this way is important, since its wrong to use "two hundred" + "nine",
        /// as "nine" might be interpreted as Minutes.
        /// </para>
        /// </summary>
        private List<SoundConfigParamObject> GetTicketNumberParamObjects(int number, bool isDaily = false, AudioGroupType audioChannel = AudioGroupType.CONTENT_AUDIO)
        {
            // Returns null when the map is null; an empty map instead throws at the first key
            // lookup.
            if (m_audioAssets == null)
            {
                UnityEngine.Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return null;
            }

            // Negative numbers not allowed on ticket count by
            if (number<=0)
            {
                // Only logs; zero or a negative number still reaches the first branch and asks for
                // a key such as total_0.
                UnityEngine.Debug.LogError("Negative numbers are not supported in My Tickets. Requested number: " + number);
            }

            #region 0 - 99
            // Covers 100 as well, so 100 is one clip and not "one" plus "hundred".
            if (number <= 100)
            {
                SoundConfigParamObject soundConfigParamObject = new SoundConfigParamObject();
                soundConfigParamObject.m_pathToClip = m_contentURL + m_audioAssets[((isDaily? DAILY_VO : TOTAL_VO) + number)];
                soundConfigParamObject.m_isPlayOnAwake = false;
                soundConfigParamObject.m_groupType = audioChannel;
                return new List<SoundConfigParamObject> { soundConfigParamObject };
            }
            #endregion

            List<SoundConfigParamObject> players = new List<SoundConfigParamObject> { };

            #region 100 - 999 
            if (number < 1000)
            {
                // Extract the hundreds as int.
                int hundredCount = (number / 100) % 10;
                // Output format is "%Hundreds%" hundred " %Tens" %Units%"
                hundredCount *= 100;

                // For 299, hundredCount is (299 / 100) % 10 = 2, scaled to 200, so the clip key is
                // total_200 or daily_200 and the remaining 99 is resolved by the recursive call.
                SoundConfigParamObject hundreds = new SoundConfigParamObject();
                hundreds.m_pathToClip = m_contentURL + m_audioAssets[((isDaily ? DAILY_VO : TOTAL_VO) + hundredCount)];
                hundreds.m_isPlayOnAwake = false;
                hundreds.m_groupType = audioChannel;

                players.Add(hundreds);

                if (number - hundredCount > 0)
                    players.AddRange(GetTicketNumberParamObjects(number - hundredCount, isDaily, audioChannel));


                return players;
            }
            #endregion

            #region 1000 - 999 999
            if (number < 1000000)
            {
                // Extract the thousands as int
                int thousandCount = number / 1000;
                // Output format is "%Thousands%" "thousand" " %Hundreds%" " hundred " %Tens%" " %Units%
                players.AddRange(GetTicketNumberParamObjects(thousandCount, isDaily, audioChannel));

                // Spoken after the thousands part: 250000 gives total_200, total_50, then this
                // clip; for 1000 the remainder is 0 and nothing follows.
                SoundConfigParamObject thousand = new SoundConfigParamObject();
                thousand.m_pathToClip = m_contentURL + m_audioAssets[THOUSAND];
                thousand.m_isPlayOnAwake = false;
                thousand.m_groupType = audioChannel;
                players.Add(thousand);
                
                // Removes the thousands so that only the part below 1000 is resolved next.
                number -= thousandCount * 1000;

                if (number > 0)
                    players.AddRange(GetTicketNumberParamObjects(number, isDaily, audioChannel));


                return players;
            }
            #endregion

            // Counts of one million or more return null, so callers get no clips for them.
            UnityEngine.Debug.LogError("No support for numbers over one million");
            return null;
        }

        /// <summary>
        /// Called when the total-tickets playlist ends; it does not clear m_isCounting.
        /// </summary>
        private void OnPlaylistFinished(bool success)
        {
            UnmuteCountBy(string.Empty);
        }
        #endregion

        /// <summary>
        /// Stops only the given enumerator and clears the flag; sounds already playing are stopped
        /// by the next StartCounting after its first frame.
        /// </summary>
        private void StopCoroutineAndReset(IEnumerator coroutine)
        {
            StopCoroutine(coroutine);
            m_isCounting = false;
        }

        /// <summary>
        /// Finish callback of the preloaded no-new-tickets clip, which ends the counting state that
        /// StartCounting left set in its zero-ticket branch.
        /// </summary>
        private void ResetAndUnmute(string soundUniqueID)
        {
            UnmuteCountBy(soundUniqueID);
            m_isCounting = false;
        }
    }
}
