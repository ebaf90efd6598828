/*
 * The app's side of the store's in-app purchases. Once the app config is loaded it registers the
 * configured products (subscriptions) with the store. A purchase request from the site
 * (IAPPurchaseSC) starts the store purchase; a completed purchase hands the store receipt on
 * (IAPPurchaseSucceedSC) for the server to verify. A failed purchase only hides the indicator: no
 * access is granted here.
 */
using System.Collections;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CYDAVIK.DalneTia.IAP
{
    public class IAPManager : MonoBehaviour, IStoreListener,
        ISynapseListener<IAPPurchaseSC>,
        ISynapseListener<IAPRestorePurchasesSC>
    {
        private IStoreController m_storeController;
        private IExtensionProvider m_extensions;
        private bool m_initializing;

        public static IAPManager instance
        {
            get;
            private set;
        }

        void Awake()
        {
            instance = this;
        }

        IEnumerator Start()
        {
            yield return new WaitUntil(() => AppData.IsConfigLoaded);
            InitializePurchasing();
        }

        public bool IsInitialized()
        {
            return m_storeController != null && m_extensions != null;
        }

        private void InitializePurchasing()
        {
            if (IsInitialized() || m_initializing)
            {
                return;
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            if (AppData.IapProducts != null)
            {
                foreach (string productId in AppData.IapProducts)
                {
                    builder.AddProduct(productId, ProductType.Subscription);
                }
            }

            m_initializing = true;
            UnityPurchasing.Initialize(this, builder);
        }

        public void HandleSC(IAPPurchaseSC command)
        {
            if (!IsInitialized())
            {
                Debug.LogWarning("IAPManager: store not initialized, purchase of " + command.productId + " not started.");
                HideIndicator();
                return;
            }

            Product product = m_storeController.products.WithID(command.productId);
            if (product == null || !product.availableToPurchase)
            {
                Debug.LogWarning("IAPManager: product not available: " + command.productId);
                HideIndicator();
                return;
            }

            m_storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// The store hands back earlier purchases while it initializes, so a restore only has to
        /// make sure the store is initialized.
        /// </summary>
        public void HandleSC(IAPRestorePurchasesSC command)
        {
            InitializePurchasing();
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_initializing = false;
            m_storeController = controller;
            m_extensions = extensions;
            Debug.Log("IAPManager: store initialized.");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            m_initializing = false;
            Debug.LogWarning("IAPManager: store initialization failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("IAPManager: purchase completed: " + args.purchasedProduct.definition.id);
            Transmitter.instance.Send(new IAPPurchaseSucceedSC(args.purchasedProduct.receipt));
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.LogWarning("IAPManager: purchase of " + (product != null ? product.definition.id : "unknown product") + " failed: " + failureReason);
            HideIndicator();
        }

        private void HideIndicator()
        {
            if (LoadingIndicatorHandler.instance != null)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            }
        }
    }
}
