namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;
    using System.Text;

    using Newtonsoft.Json;

    using WebServices.V1;

    /// <summary>
    /// Representation of the "GetFAQContent" object from the GetFAQContent endpoint.
    /// </summary>
    public class GetFAQContent : Payload
    {
        /* Attributes: */

        /// <summary>
        /// Frequently Asked Questions and their answers.
        /// </summary>
        [JsonProperty("faqs")]
        public List<Faq> faqs;

        /* Functions: */

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (Faq faq in faqs ?? new List<Faq>())
            {
                builder.Append("\n");
                builder.Append(faq.ToString());
            }

            return string.Format("[GetFAQContent] faqs\n:{0}", builder.ToString());
        }

        /// <summary>
        /// Creates the error for this endpoint.
        /// </summary>
        public override IEndpointError GetErrorObject()
        {
            return new GetFAQContentError(m_error);
        }
    }

    /// <summary>
    /// Element containing body and video content for an answer.
    /// </summary>
    public class Element
    {
        /* Attributes: */

        /// <summary>
        /// Can be either "body" or "video".
        /// </summary>
        [JsonProperty("element_type")]
        public string elementType;

        /// <summary>
        /// The HTML string with body content.
        /// </summary>
        [JsonProperty("body_tx")]
        public string bodyTx;

        /// <summary>
        /// Contains the video data.
        /// </summary>
        [JsonProperty("video_content")]
        public VideoContent videoContent;

        /* Functions: */

        public override string ToString()
        {
            return string.Format("[Element] bodyTx:{0}", bodyTx);
        }
    }

    /// <summary>
    /// Contains the video data for one answer.
    /// </summary>
    public class VideoContent
    {
        /// <summary>
        /// URL of the Mp4 video.
        /// </summary>
        [JsonProperty("url")]
        public string url;

        /// <summary>
        /// Thumbnail of the video.
        /// </summary>
        [JsonProperty("thumbnail_url")]
        public string thumbnailUrl;

        /// <summary>
        /// Video title.
        /// </summary>
        [JsonProperty("title")]
        public string title;

        /// <summary>
        /// Video length.
        /// </summary>
        [JsonProperty("length")]
        public string length;
    }
}
