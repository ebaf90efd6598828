/*
 * The entry the activity and art code use to reach the web API: it hands each request to the
 * app's WebServicesWrapper (plain calls and calls carrying a binary file) and answers domain
 * look-ups from it.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public class WebClientBridge
    {
        private static WebClientBridge m_instance;

        public static WebClientBridge Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new WebClientBridge();
                }
                return m_instance;
            }
        }

        public static WebClientBridge Find()
        {
            return Instance;
        }

        public void SendRequest<T>(string endPoint, Dictionary<string, string> jsonParams, Action<T> onComplete) where T : WebServicesResponse
        {
            WebServicesWrapper.instance.ApiRequestWithEndpoint<T>(endPoint, jsonParams, onComplete);
        }

        public void SendRequest<T>(string endPoint, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData,
                                   Dictionary<string, string> jsonParams, Action<T> onComplete) where T : WebServicesResponse
        {
            WebServicesWrapper.instance.ApiRequestWithEndpointAndBinaryData<T>(endPoint, fieldNameBinaryData, fileNameBinaryData, contentBinaryData, jsonParams, onComplete);
        }

        public string GetDomainWithKey(string key)
        {
            return WebServicesWrapper.instance.GetDomainWithKey(key);
        }
    }
}
