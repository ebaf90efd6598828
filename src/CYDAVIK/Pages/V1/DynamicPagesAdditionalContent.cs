/*
 * The additional-content file of a dynamic page, read by DynamicBasePageLoader: the extra prefabs
 * that make up the page. The same file is then read again as a BasePageContent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.Pages.V1
{
    public class DynamicPagesAdditionalContent
    {
        [JsonProperty("additional_content")]
        public List<AdditionalContent> m_additionalContent = new List<AdditionalContent>();
    }
}
