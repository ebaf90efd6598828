/*
 * Sent when the resource-enumerate reply has been read: the payload and the layout maps.
 */
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ResourceEnumerate
{
    public class ResourceEnumerateSC : SynapseCommand
    {
        public ResourceEnumerateSC(ResourceEnumerateDataPayload resourceData, Dictionary<string, object> resourceLayout) : base()
        {
            this.resourceData = resourceData;
            this.resourceLayout = resourceLayout;
        }

        public ResourceEnumerateDataPayload resourceData { get; private set; }

        public Dictionary<string, object> resourceLayout { get; private set; }
    }
}
