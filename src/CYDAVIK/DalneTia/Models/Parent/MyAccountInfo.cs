namespace CYDAVIK.DalneTia.Models.Parent
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Represents the "MyAccountInfo" object.
    /// </summary>
    public class MyAccountInfo
    {
        /* Attributes: */

        /// <summary>
        /// Master id.
        /// </summary>
        [JsonProperty("master_id")]
        public string masterID;

        /// <summary>
        /// Email for the user logged into account.
        /// </summary>
        [JsonProperty("email")]
        public string email;

        /// <summary>
        /// Phone number for the user logged into account.
        /// </summary>
        [JsonProperty("phone")]
        public string phone;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[MyAccountInfo] masterID:{0}, email:{1}, phone:{2}", masterID, email, phone);
        }
    }
}
