using System.Collections.Generic;

namespace CYDAVIK.BasicsSubpages
{
    /// <summary>
    /// The view of a basics sub-page: gets the sub-page payload, then its items and its title.
    /// </summary>
    public interface ISubpage
    {
        void Initialize(BasicsSubpageInfoPayload payload);

        void SetContent(IList<BasicsSubpageContent> content);

        void SetTitleString(string title);
    }
}
