namespace CYDAVIK.DalneTia.Models.Parent
{
    using Newtonsoft.Json;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetMyAccountInfo" object from the GetMyAccountInfo endpoint.
    /// </summary>
    public class GetMyAccountInfo : Payload
    {
        /* Attributes: */

        /// <summary>
        /// My account info object.
        /// </summary>
        [JsonProperty("my_account_info")]
        public MyAccountInfo myAccountInfo;

        public override string ToString()
        {
            return string.Format("[GetMyAccountInfo] myAccountInfo:\n{0}", myAccountInfo);
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetMyAccountInfoError(m_error);
        }
    }
}
