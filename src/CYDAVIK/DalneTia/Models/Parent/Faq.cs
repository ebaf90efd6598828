namespace CYDAVIK.DalneTia.Models.Parent
{
    using System.Collections.Generic;
    using System.Text;

    using ParentDashboard.V1;

    using Newtonsoft.Json;

    using UnityEngine;

    /// <summary>
    /// Contains information about a faq.
    /// </summary>
    public class Faq
    {
        /// <summary>
        /// HTML question content.
        /// </summary>
        [JsonProperty("question_tx")]
        public string questionTx { get; set; }

        /// <summary>
        /// Elements for this Faq.
        /// </summary>
        [JsonProperty("elements")]
        public List<Element> elements { get; set; }

        /// <summary>
        /// Unique ID for Analytics tracking.
        /// </summary>
        [JsonProperty("analytics_id")]
        public string analyticsId;
        
        /// <summary>
        /// Copies data from source FAQ into this object.
        /// </summary>
        public void CopyDataFromSource(Faq p_source)
        {
            if (p_source != null)
            {
                if (this.elements == null)
                {
                    this.elements = new List<Element>();
                }

                if (this.elements != null && p_source.elements != null)
                {
                    foreach (Element element in p_source.elements)
                    {
                        this.elements.Add(element);
                    }
                }

                this.questionTx = p_source.questionTx;
                this.analyticsId = p_source.analyticsId;
            }
            else
            {
                Debug.LogError("Source FAQ was null!");
            }
        }

        /// <summary>
        /// Sets the contentpage to show up for this FAQ.
        /// </summary>
        public void OnFaqClicked()
        {
            ParentFAQsMainPage.SetContentPage(this);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            foreach (Element element in this.elements ?? new List<Element>())
            {
                builder.Append("\n");
                builder.Append(element.ToString());
            }

            return string.Format("[Faq] questionTx:{0}\n[Faq] elements:\n{1}", this.questionTx, builder.ToString());
        }
    }
}
