/*
 * A dynamic page for the farm map whose content-instantiated hook does nothing.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.DalneTia.Farm
{
    public class FarmMapPage : DynamicBasePage
    {

        public override void OnAllPendingContentInstantiated()
        { 
        }
    }
}
