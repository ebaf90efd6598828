/*
 * Tells the server the user has answered (seen) the popup with the given key.
 */
using System;
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.Popup;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    public static class Popup
    {
        public const string POPUP_RESPONSE = "popup_response";

        public static void Respond(string popupKey, Action<Respond> callback = null, Action<IEndpointError> errorCallback = null)
        {
            EndpointRequest.Send(POPUP_RESPONSE, JsonConvert.SerializeObject(new object[] { popupKey }), callback, errorCallback);
        }
    }
}
