/*
 * Shows a window listing one group's activities as buttons and opens an activity when one is
 * tapped. Data arrives through either OnDataReady overload. The Initialize coroutine then builds
 * one ActivityButton per activity id, keyed by the id string. It also requests play counts, whose
 * reply sets each button's star count, and fills the header. After one frame it resets the scroll
 * view to the top and starts recording scroll times, so taps made during a scroll are ignored. The
 * back button, the close button and any incoming LoadSceneSC also close the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class CategoryPopUp : Window, ISynapseListener<LoadSceneSC>
    {
        public static readonly string CONTAINER_NAME = "CategoryPopUp";

        public static readonly string PREFAB_NAME = "CategoryPopUp";

        private const string GET_PLAYS_KEY = "stats_activity_plays";
        private const string CDN_ROOT_KEY = "cdn_root_url";

        [SerializeField]
        private Transform m_elementsContainer;

        [SerializeField]
        private TextMeshProUGUI m_headerText;
        private string m_rootCdnUrl;
        public string header { get; set; }

        private ActivityGroupInfoPayload m_groupInfoPayload;

        private Dictionary<string, ActivityButton> m_buttons;

        private ScrollRect m_scrollRect;

        private float m_lastscrollTime;
        protected override void Awake()
        {
            base.Awake();
            // The object is renamed so that Find can locate it with GameObject.Find by this name.
            this.gameObject.name = CONTAINER_NAME;
        }
        private void Start()
        {
            var rt = this.GetComponent<RectTransform>();
            // Insets the left edge 114 units from the parent and keeps the other edges flush.
            rt.offsetMin = new Vector2(114.0f, 0);
            rt.offsetMax = new Vector2(0.0f, 0);
        }


        public void OnDataReady(string data)
        {
            // This overload deserializes the JSON reply and then does the same as the typed
            // overload. The payload's page name is passed as the fallback header.
            var response = JsonConvert.DeserializeObject<ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(data);
            StartCoroutine(this.Initialize(response.m_payload, response.m_payload.m_pageName));
        }

        public void OnDataReady(ClassroomCYDAVIKWebServicesResponse<ActivityGroupInfoPayload> response)
        {
            StartCoroutine(this.Initialize(response.m_payload, response.m_payload.m_pageName));
        }

        public IEnumerator Initialize(ActivityGroupInfoPayload payload, string headerText)
        {
            m_groupInfoPayload = payload;
            GetActivityPlayCount();
            // The CDN root, with a trailing slash added, is handed to every button as its icon URL
            // prefix.
            m_rootCdnUrl = WebServicesWrapper.instance.GetDomainWithKey(CDN_ROOT_KEY);
            m_rootCdnUrl += "/";
            m_buttons = new Dictionary<string, ActivityButton>();
            foreach (int activityId in payload.m_acitvityIds)
            {

                // Each id must have an entry in m_activityInfo under its string form; the
                // dictionary indexer throws otherwise.
                ActivityGroupInfo info = payload.m_activityInfo[activityId.ToString()];

                ActivityButton icon = ActivityButton.Create(m_elementsContainer);
                m_buttons.Add(activityId.ToString(), icon);
                if (icon == null)
                {
                    Debug.LogError("GroupActivityIcon create failed!");
                    // Ending the coroutine here also skips the header and scroll setup below.
                    yield break;
                }

                //assign delegates
                icon.activityPressed += OnGroupActivityIconClick;
                icon.iconRootUrl = m_rootCdnUrl;
                //initialize the object
                icon.Initialize(info);
                icon.SetLabelSize(12);
                icon.SetVisible(true);
            }
            // A non-empty header property wins and is cleaned by PrepareTextLabel. Otherwise the
            // payload's page name is shown as is.
            m_headerText.text = !String.IsNullOrEmpty(header) ? PrepareTextLabel(header) : headerText;
            if (m_headerText.gameObject.GetComponent<TextToTranslate_Classroom>() != null)
            {
                //refresh for localization purpuose
                m_headerText.gameObject.GetComponent<TextToTranslate_Classroom>().RefreshDumpKeyAndTranslate();
            }
            // Waits one frame before touching the scroll view. The ScrollRect sits on the parent
            // of the elements container, and a value of 1 places the view at the top.
            yield return null;
            m_scrollRect = m_elementsContainer.transform.parent.GetComponent<ScrollRect>();
            m_scrollRect.verticalNormalizedPosition = 1;
            // Every scroll change calls ScrollRecord, which supplies the time that IsScrolling
            // checks.
            m_scrollRect.onValueChanged.AddListener(delegate (Vector2 al) { ScrollRecord(); });


        }
        /// <summary>
        /// Find a CategoryPopUp instance.
        /// </summary>
        public static CategoryPopUp Find()
        {
            // Returns null when no active object has this name. An object that exists without this
            // component is logged and also yields null.
            GameObject obj = GameObject.Find(CONTAINER_NAME);
            CategoryPopUp categoryPopUp = null;

            if (obj != null)
            {
                categoryPopUp = obj.GetComponent<CategoryPopUp>();

                if (categoryPopUp == null)
                {
                    Debug.LogError("CategoryPopUp object is corupted!");
                }
            }
            return categoryPopUp;
        }
        /// <summary>
        /// Create a CategoryPopUp instance.
        /// </summary>
        public static CategoryPopUp Create(Transform parent = null)
        {
            // Loads the prefab from Resources; a null parent leaves the instance at the scene
            // root. Each failure step logs and returns null.
            GameObject uiPrefab = Resources.Load(PREFAB_NAME) as GameObject;
            if (uiPrefab == null)
            {
                Debug.LogError("Original prefab load failed!");
                return null;
            }

            GameObject obj = UnityEngine.Object.Instantiate(uiPrefab);
            if (obj == null)
            {
                Debug.LogError("Instantiate CategoryPopUp prefab failed!");
                return null;
            }
            obj.transform.SetParent(parent, false);
            CategoryPopUp categoryPopUp = obj.GetComponent<CategoryPopUp>();
            if (categoryPopUp == null)
            {
                Debug.LogError("Prefab is corrupted");
                return null;
            }
            return categoryPopUp;
        }
        private string PrepareTextLabel(string text)
        {
            // Removes every {...}, (...) and [...] group using lazy matching, then turns each run
            // of three backslashes into a newline. For example, "Shapes (2) {x}" becomes "Shapes
            // " with two trailing spaces.
            String pattern = @"(\{.*?\}|\(.*?\)|\[.*?\])";
            String description = text;
            description = Regex.Replace(description, pattern, String.Empty);
            description = description.Replace(@"\\\", "\n");
            return description;

        }
        public void GetActivityPlayCount()
        {
            // Wrapping the ids in an outer array makes the JSON argument nested; for example, ids
            // 3 and 7 become "[[3,7]]". No request is sent for a null or empty id list.
            int[][] array = { m_groupInfoPayload.m_acitvityIds };
            if (array[0] != null && array[0].Length > 0)
            {
                //stringify groupActivity id array
                String activityIdsString = JsonConvert.SerializeObject(array);


                //prepare dictionary for wsc akt_stats
                Dictionary<string, string> pairs = new Dictionary<string, string> { { "arguments", activityIdsString } };

                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Dictionary<string, int>>>
                (GET_PLAYS_KEY, pairs, OnGetPlaysComplete);
            }
        }

        /// <summary>
        /// A null reply or null payload is logged and ignored.
        /// </summary>
        private void OnGetPlaysComplete(CYDAVIKWebServicesResponse<Dictionary<string, int>> playsObject)
        {
            if (playsObject == null)
            {
                UnityEngine.Debug.LogError("playsObject is null!");
                return;
            }
            if (playsObject.m_payload == null)
            {
                UnityEngine.Debug.LogError("playsObject.m_payload is null!");
                return;
            }
            OnActivityPlaysComplete(playsObject.m_payload);
        }

        /// <summary>
        /// Keys are activity ids as strings and values are play counts. Ids without a matching
        /// button are skipped.
        /// </summary>
        public void OnActivityPlaysComplete(Dictionary<string, int> activities)
        {
            foreach (var activity in activities)
            {
                if (m_buttons.ContainsKey(activity.Key))
                {
                    m_buttons[activity.Key].SetStarCount(activity.Value);
                }
            }
        }

        public void OnGroupActivityIconClick(ActivityGroupInfo m_data)
        {
            Debug.Log("GroupActivityIconClick ==> " + m_data.m_url);
            // A tap within 0.3 seconds of the last recorded scroll is treated as part of the
            // scroll and ignored.
            if (IsScrolling())
            {

                return;
            }
            //trigger a LoadSceneSC
            Transmitter.instance.Send(new LoadSceneSC(m_data.m_url, null, false));
            // The window destroys itself right after sending the scene request.
            Destroy(this.gameObject);
        }

        public void OnCategoryPopUpCloseButtonClick()
        {
            Destroy(gameObject);
        }
        public override void OnWindowButtonPressed(string buttonName)
        {
            // The base handling runs first, and only "buttonBack" adds closing here.
            base.OnWindowButtonPressed(buttonName);

            if (buttonName == "buttonBack")
            {
                OnBackButtonPress();
            }
        }

        private void OnBackButtonPress()
        {
            Destroy(gameObject);
        }

        public void HandleSC(LoadSceneSC parameters)
        {
            // Any scene load request closes this window at once.
            CloseWindowImediately();
        }
        private void ScrollRecord()
        {
            // Time is recorded only while the view is still moving, so the window for ignoring
            // taps keeps extending until scrolling settles.
            if (m_scrollRect != null)
            {
                if (m_scrollRect.velocity.magnitude > 0.0f)
                {
                    m_lastscrollTime = Time.time;
                }
            }
            else
            {
                m_lastscrollTime = Time.time;
            }
        }

        /// <summary>
        /// Returns true while less than 0.3 seconds have passed since the last recorded scroll. For
        /// example, a scroll recorded at 10.0 blocks a tap at 10.2 (10.3 &gt; 10.2) but not a tap
        /// at 10.4. Without a ScrollRect it returns false and stamps the current time.
        /// </summary>
        private bool IsScrolling()
        {
            float scrollTimeTolerance = 0.3f;
            bool isScrolling = false;
            if (m_scrollRect != null)
            {
                if (m_lastscrollTime + scrollTimeTolerance > Time.time)
                {
                    isScrolling = true;
                }
            }
            else
            {
                m_lastscrollTime = Time.time;
            }
            return isScrolling;
        }
    }
}
