namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The web page asks for a store purchase of a product (IAPManager starts it).
    /// </summary>
    public class IAPPurchaseSC : SynapseCommand
    {
        public string productId;

        public IAPPurchaseSC(string productId)
        {
            this.productId = productId;
        }
    }

    /// <summary>
    /// The web page asks to restore earlier store purchases.
    /// </summary>
    public class IAPRestorePurchasesSC : SynapseCommand
    {
    }

    /// <summary>
    /// A store purchase completed: its receipt goes on to the site for verification.
    /// </summary>
    public class IAPPurchaseSucceedSC : SynapseCommand
    {
        public string m_receipt;

        public IAPPurchaseSucceedSC(string receipt)
        {
            m_receipt = receipt;
        }
    }
}
