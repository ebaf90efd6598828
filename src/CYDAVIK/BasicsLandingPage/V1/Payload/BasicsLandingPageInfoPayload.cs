/*
 * Shapes the downloaded landing-page JSON is read into: analytics page views plus sections, each
 * listing subpages with display, sound and navigation fields.
 */
using System.Collections.Generic;

using CYDAVIK.Analytics.V1;

namespace CYDAVIK.BasicsLandingPage.V1.Payload
{
    public class Section
    {
        public string sectionName;
        public string sectionBackground;
        public IList<Subpage> subpages;
    }

    public class BasicsLandingPageInfoPayload
    {
        /// <summary>
        /// The manager logs only the first entry and waits until this list is non-empty.
        /// </summary>
        public IList<BasicsSubpageAnalyticsPageView> analyticsPageView;
        public IList<Section> sections;
    }

    public class Subpage
    {
        public string id;
        public string name;
        public string pageType;
        public string soundHover;
        public string buttonImg;
        public string navigationId;
        public string linkType;
        public string groupActivityName;
        public string eventType;
        public string analyticsId;
    }
}
