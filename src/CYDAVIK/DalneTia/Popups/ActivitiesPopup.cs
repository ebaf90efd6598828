using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Classroom.V1;
using CYDAVIK.DalneTia.AnimalPages;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using Newtonsoft.Json;
using System.Linq;
using System;
using System.Collections;

using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
    public class ActivitiesPopup : Window
    {
        #region Constants

        private const string ACTIVITY_PREFAB_NAME = "PopUps/ActivityTemplate";
        private const string GET_PLAYS_KEY = "stats_activity_plays";
        #endregion

        #region Members

        private Queue<int> m_queueActivityID = new Queue<int>();

        Dictionary<string, ActivityGroupInfo> m_groupInfoPayload;
        int[] m_activityIds;

        GetPlaysCYDAVIKWebServicesResponse m_playsObject;

        #endregion

        #region Serializable Fields

        [SerializeField]
        private Transform m_activityContainer = null;

        [SerializeField]
        private TextMeshProUGUI m_title = null;

        [SerializeField]
        private UnityEngine.UI.Button m_closeButton = null;
        #endregion

        #region Game Lifecycle

        public void Initialize(Dictionary<string, ActivityGroupInfo> activityPayload, string headerText)
        {
            m_closeButton.onClick.AddListener(OnCloseButtonClicked);

            m_groupInfoPayload = activityPayload;

            m_title.text = headerText;

            List<string> keys = m_groupInfoPayload.Keys.ToList<string>();

            m_activityIds = keys.ConvertAll(s => int.Parse(s)).ToArray();

            GetActivityPlayCount();
        }

        private void OnCloseButtonClicked()
        {
            SendAnalyticsForAnimalPage();

            BackButtonPressed();
        }

        #endregion

        #region Button Logic

        public override void OnWindowButtonPressed(string buttonName)
        {
            if (buttonName == "buttonBack")
            {
                BackButtonPressed();
            }
        }

        /// <summary>
        /// Handles the back button being pressed
        /// </summary>
        public void BackButtonPressed()
        {
            Destroy(gameObject);
        }

        #endregion

        #region Server Calls

        /// <summary>
        /// Get activity play counts from server.
        /// </summary>
        private void GetActivityPlayCount()
        {
            if(m_activityIds.Length > 0)
            {
                int[][] arguments = { m_activityIds };

                // Web service request
                WebServicesWrapper.instance.ApiRequestWithEndpoint<GetPlaysCYDAVIKWebServicesResponse>(GET_PLAYS_KEY,
                    new Dictionary<string, string>() { { "arguments", JsonConvert.SerializeObject(arguments) } },
                    OnGetPlaysComplete);
            }
        }
        #endregion

        #region Server Callbacks

        /// <summary>
        /// Get activity play counts complete
        /// </summary>
        /// <param name="payload"></param>
        private void OnGetPlaysComplete(GetPlaysCYDAVIKWebServicesResponse payload)
        {
            m_playsObject = payload;

            // Just creates instance of activity button and set parameters
            for (int activityIndex = 0; activityIndex < m_activityIds.Length; activityIndex++)
            {
                //set est number
                m_queueActivityID.Enqueue(m_activityIds[activityIndex]);

                // Show the current activity and get them for the next ones.
                BundleStorage.instance.GetInstantiatedGameObject(ACTIVITY_PREFAB_NAME, OnActivityButtonLoaded, null, this, false, false, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
            }
        }

        private void OnActivityButtonLoaded(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                //get est ID
                int id = m_queueActivityID.Dequeue();

                ActivityGroupInfo activityInfo = m_groupInfoPayload[id.ToString()];

                activityInfo.m_playCount = m_playsObject.m_payload[id.ToString()];

                // Set the parent as this gameobject and position correctly
                assetLoaded.transform.SetParent(m_activityContainer, false);

                // Get the script
                ActivityPopupButtonHandler handler = assetLoaded.GetComponentInChildren<ActivityPopupButtonHandler>();
                handler.Initialize(activityInfo);
            }
        }
        #endregion

        #region Sub Methods

        /// <summary>
        /// Log to the analytics that we pressed the close button
        /// </summary>
        /// <returns>
        /// true if we have a handler;
        /// false otherwise
        /// </returns>
        private bool SendAnalyticsForAnimalPage()
        {

            // See if there is an animal page up
            AnimalPages.AnimalPage animalPage = FindObjectOfType<AnimalPages.AnimalPage>();
            if (animalPage != null)
            {
                //create the analytics event string
                string format = animalPage.CreateStringForActivityPopupButton("close");

                // Send analytics event
                AnalyticsReceiver.instance.LogClickEvent(format);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
