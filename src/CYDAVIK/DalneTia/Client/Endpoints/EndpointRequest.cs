/*
 * Shared call path of the endpoint classes: posts the JSON "arguments" (if any) to the endpoint,
 * and hands a successful reply's payload to the callback, or a failed reply's error object to the
 * error callback. A transport failure or timeout goes to the caller's own handler when given,
 * otherwise to the error callback as a "did not receive a 200 response" error. With
 * autoManageProgressIndicator the loading indicator is shown for the length of the call.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    internal static class EndpointRequest
    {
        private const string ARGUMENTS = "arguments";

        internal static void Send<T>(string endpointKey, string arguments, Action<T> callback, Action<IEndpointError> errorCallback,
                                     bool autoManageProgressIndicator = false, Action onFailure = null, Action onTimeout = null) where T : Payload, new()
        {
            Dictionary<string, string> fields = null;
            if (arguments != null)
            {
                fields = new Dictionary<string, string>();
                fields.Add(ARGUMENTS, arguments);
            }

            ShowIndicator(autoManageProgressIndicator, true);

            Action<CYDAVIKWebServicesResponse<T>> onComplete = (response) =>
            {
                ShowIndicator(autoManageProgressIndicator, false);

                T payload = response.m_payload ?? new T();
                if (response.m_success)
                {
                    if (callback != null)
                    {
                        callback(payload);
                    }
                }
                else if (errorCallback != null)
                {
                    errorCallback(payload.GetErrorObject());
                }
            };

            Action onRequestFailure = () =>
            {
                ShowIndicator(autoManageProgressIndicator, false);
                ReportTransportError<T>(onFailure, errorCallback);
            };

            Action onRequestTimeout = () =>
            {
                ShowIndicator(autoManageProgressIndicator, false);
                ReportTransportError<T>(onTimeout, errorCallback);
            };

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(endpointKey, fields, onComplete, onRequestFailure, onRequestTimeout);
        }

        private static void ReportTransportError<T>(Action handler, Action<IEndpointError> errorCallback) where T : Payload, new()
        {
            if (handler != null)
            {
                handler();
                return;
            }

            if (errorCallback != null)
            {
                T payload = new T();
                payload.m_error = new ErrorCode { m_code = SharedEndpointErrorResponseErrors.REQUEST_DID_NOT_RECEIVE_200_RESPONSE };
                errorCallback(payload.GetErrorObject());
            }
        }

        private static void ShowIndicator(bool autoManageProgressIndicator, bool show)
        {
            if (autoManageProgressIndicator && LoadingIndicatorHandler.instance != null)
            {
                LoadingIndicatorHandler.instance.ShowProgressIndicator(show);
            }
        }
    }
}
