namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;
    using System.Text;

    using Newtonsoft.Json;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetTransactionHistory" object from the GetTransactionHistory endpoint.
    /// </summary>
    public class GetTransactionHistory : Payload
    {
        /* Attributes: */

        /// <summary>
        /// All transaction history.
        /// </summary>
        [JsonProperty("transaction_history")]
        public List<TransactionHistory> transactionHistory;

        /* Functions: */

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (TransactionHistory history in transactionHistory ?? new List<TransactionHistory>())
            {
                builder.Append("\n");
                builder.Append(history.ToString());
            }

            return string.Format("[GetTransactionHistory] transactionHistory:\n{0}", builder.ToString());
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetTransactionHistoryError(this.m_error);
        }
    }

    /// <summary>
    /// This represents the TransactionHistory object.
    /// </summary>
    public class TransactionHistory
    {
        /// <summary>
        /// Transaction type.
        /// </summary>
        [JsonProperty("type")]
        public string type;

        /// <summary>
        /// Card or Tab.
        /// </summary>
        [JsonProperty("payment_method")]
        public string paymentMethod;
        
        /// <summary>
        /// Payment amount value.
        /// </summary>
        [JsonProperty("amount")]
        public double amount;

        /// <summary>
        /// Payment amount value currency.
        /// </summary>
        [JsonProperty("currency")]
        public string currency;

        /// <summary>
        /// Date the billing occurred.
        /// </summary>
        [JsonProperty("billed_on")]
        public long billedOn;

        public override string ToString()
        {
            return string.Format("[TransactionHistory] type:{0}, paymentMethod:{1}, amount:{2}, currency:{3}, billedOn:{4}",
                this.type, this.paymentMethod, this.amount, this.currency, this.billedOn);
        }
    }
}
