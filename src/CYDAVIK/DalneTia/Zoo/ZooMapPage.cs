/*
 * Zoo map page whose hook after all pending content is instantiated is empty.
 */
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.Zoo
{
    public class ZooMapPage : DynamicBasePage
    {
        public override void OnAllPendingContentInstantiated()
        {
        }
    }
}
