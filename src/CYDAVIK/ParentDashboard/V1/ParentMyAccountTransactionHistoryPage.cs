/*
 * Shows a parent's transaction history as a scrolling list of prefab rows and logs a view
 * analytics event when the load command names this page. It also routes the back and
 * customer-support taps. Start finds the row container, picks a phone or tablet prefab name, maps
 * child names to tap actions and requests the history. OnEnable and every back press request the
 * history again. Each response reaches OnReceivedTransactionInfo, which builds the rows only on
 * the first response or when the new list is longer than the one held. Asset data from the base
 * class fills the audio lookup and hides the progress indicator.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using UnityEngine.UI;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;
using System;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountTransactionHistoryPage : GroupedPage, ISynapseListener<LoadPageSC>, ISynapseListener<NativeBackButtonPressedSC>, IListener
    {
        /// <summary>
        /// Key into the GetAssets payload that selects this page's audio asset map.
        /// </summary>
        private const string ASSETS_KEY = "ParentsHome";

        private const string TRANSACTION_ENTRY_PREFAB            = "TransactionItem";
        /// <summary>
        /// Path under this object, resolved in Start, to the scroll view content that holds the
        /// rows.
        /// </summary>
        private const string TRANSACTION_HISTORY_PARENT          = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

        private string m_prefabString                  ;
        private Transform m_transactionsContainer       ;

        /// <summary>
        /// The last accepted history list; its Count decides whether a later response rebuilds the
        /// rows.
        /// </summary>
        List<CYDAVIK.DalneTia.Models.Parent.TransactionHistory> m_transactionHistoryItems     ;

        private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Maps child GameObject names to tap handlers; it is built in Start and read by
        /// SetupPointerEventHandler.
        /// </summary>
        private Dictionary<string, Action> m_childActions;

        public void HandleSC(LoadPageSC command)
        {
            // Load commands for any other page name are ignored.
            if (command.m_page == "MyAccountTransactionHistory")
            {
                // Log the view event
                var fisEvent = new ViewAnalyticsEvent(
                    "native member::native parents::native my account::native membership - transaction history",
                    "native member::native parents",
                    "native member::native parents::native my account::native membership - transaction history");

                AnalyticsReceiver.instance.LogEvent(fisEvent);
            }
        }

        protected override void Start()
        {
            base.Start();

            m_transactionsContainer          = gameObject.transform.FindChild(TRANSACTION_HISTORY_PARENT);

            // For example, a tablet gives "TransactionItem_Tablet" and any other device type gives
            // "TransactionItem_Phone"; the result is a Resources path.
            m_prefabString             = TRANSACTION_ENTRY_PREFAB
                                                + ((QualityManager.GetDeviceType() != HandheldType.TABLET)
                                                ? "_Phone"
                                                : "_Tablet");

            m_childActions = new Dictionary<string, Action>()
            {
                {"BackButton", OnBackPressedButton },
                {"CustomerSupport", OnCustomerSupportButton }
            };

            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo);
        }

        private void OnCustomerSupportButton()
        {
            Core.Synapse.V1.Transmitter.instance.Send(new LoadSceneSC("ParentCustomerSupport"));
        }

        private void OnBackPressedButton()
        {
            OnBackPressed(true);
        }

        protected override void OnEnable()
        {
            // Asks for fresh history each time the page is enabled; rows change only if the list
            // has grown.
            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo);
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // Passes false so it does not send the same back command it is handling, which this
            // page also listens to.
            if (IsShowing)
            {
                OnBackPressed(false);
            }
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {
            if (data.m_payload != null)
            {
                GetAssetsPayload assets = data.m_payload;
                // The indexer requires ASSETS_KEY to be present in the payload's asset map.
                m_audioAssets = assets.m_assets[ASSETS_KEY];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY);
            }

            // Runs on both branches, so the progress indicator is hidden even when the asset list
            // failed.
            PreloadAudioButtons();
        }

        private void OnReceivedTransactionInfo(CYDAVIK.DalneTia.Models.Parent.GetTransactionHistory payload)
        {
            if(payload.transactionHistory != null)
            {
                // Rebuild rule: rows are built on the first response or when the list grows. For
                // example, if 3 are held, a response of 5 rebuilds, while a response of 3 or 2
                // leaves the current rows.
                if(m_transactionHistoryItems == null ||
                    (m_transactionHistoryItems != null && payload.transactionHistory.Count > m_transactionHistoryItems.Count))
                {
                    // delete existing array
                    if(m_transactionHistoryItems != null && payload.transactionHistory.Count > m_transactionHistoryItems.Count)
                    {
                        var childrenGameObjects = new List<GameObject>();
                        foreach (Transform childTransform in m_transactionsContainer)
                        {
                            childrenGameObjects.Add(childTransform.gameObject);
                        }
                        for (int i = 0; i < childrenGameObjects.Count; i++)
                        {
                            // we don't want to delete the grid though, otherwise we would lose it
                            if (childrenGameObjects[i] != m_transactionsContainer.gameObject)
                            {
                                Destroy(childrenGameObjects[i]);
                            }
                        }
                        childrenGameObjects.Clear();
                        // Empties the old list before the reference is replaced with the new
                        // payload list.
                        m_transactionHistoryItems.Clear();
                    }

                    m_transactionHistoryItems = payload.transactionHistory;

                    // If the list is empty or no prefab name has been set yet, no rows are built,
                    // but the list is still kept for later count comparisons.
                    if (m_transactionHistoryItems == null || m_transactionHistoryItems.Count == 0 || string.IsNullOrEmpty(m_prefabString))
                    {
                        return;
                    }

                    for (int i = 0; i < m_transactionHistoryItems.Count; ++i)
                    {
                        var transactionHistoryItem = m_transactionHistoryItems[i];

                        if (transactionHistoryItem == null)
                        {
                            continue;
                        }

                        // The prefab is loaded by name for each row, and the instance is cast to
                        // GameObject.
                        GameObject transactionItemGameObject = Instantiate(Resources.Load(m_prefabString)) as GameObject;
                        var component = transactionItemGameObject.GetComponent<TransactionItem>();
                        component.Initialize(transactionHistoryItem);
                        // Passing false keeps the prefab's local layout values instead of its
                        // world position.
                        transactionItemGameObject.transform.SetParent(m_transactionsContainer, false);
                    }
                }
            }
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            Action action;
            // Children whose name is not in the map get no tap handler.
            if (m_childActions.TryGetValue(child.name, out action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void PreloadAudioButtons()
        {
            // Hides the indicator first, so it is hidden even when the audio map is missing.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (m_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        private void OnBackPressed(bool sendEvent = true)
        {
            Debug.Log("Back button pressed");

            // Re-requests the history so the list is current the next time the page is shown.
            UserDataManager.instance.MasterUserData.GetTransactionHistory(OnReceivedTransactionInfo);

            if (sendEvent)
            {
                Core.Synapse.V1.Transmitter.instance.Send(new NativeBackButtonPressedSC());
            }
        }
    }
}
