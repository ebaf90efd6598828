/*
 * Base for pages built from additional content: it records a page view after the inherited
 * parameter handling.
 */
using CYDAVIK.DalneTia.AssetLoader;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Pages.V1
{
    public abstract class DynamicBasePage : BasePageWithParameters
    {
        public override void HandleParameters(Dictionary<string, string> dynamic_parameters) {
            base.HandleParameters(dynamic_parameters);
            SendPageViewAnalytics();
        }

        /// <summary>
        /// Called by DynamicBasePageLoader after old content is destroyed and before each content's
        /// parameters are handled.
        /// </summary>
        public abstract void OnAllPendingContentInstantiated();

    }
}
