namespace CYDAVIK.DalneTia.Models.Parent
{
    using Newtonsoft.Json;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetParentSettingsLanguage" object from the GetParentSettingsLanguage endpoint.
    /// </summary>
    public class GetParentSettingsLanguage : Payload
    {
        /* Attributes: */

        /// <summary>
        /// Language parent settings is set for.
        /// </summary>
        [JsonProperty("parent_settings_lang")]
        public string currentLanguage;
        /* Functions: */

        public override string ToString()
        {
            return string.Format("[GetParentSettingsLanguage] currentLanguage:{0}", currentLanguage);
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetParentSettingsLanguageError(m_error);
        }
    }
}
