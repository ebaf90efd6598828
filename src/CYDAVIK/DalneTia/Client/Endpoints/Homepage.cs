/*
 * The parent homepage endpoint.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.Homepage;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    public static class Homepage
    {
        public const string BUILD_PARENT = "homepage_build_parent";

        public static void BuildParent(Action<BuildParent> callback, Action<IEndpointError> errorCallback, bool autoManageProgressIndicator = false)
        {
            EndpointRequest.Send(BUILD_PARENT, null, callback, errorCallback, autoManageProgressIndicator);
        }
    }
}
