/*
 * Sends the app's API requests. Each request is a form POST through BestHTTP; the binary variant
 * adds one file field. The reply text is read as JSON into the caller's response type. A transport
 * error or a non-success status calls onFailure, a timed-out request calls onTimeout. Headers set
 * through SetHeadersForRequest go with the next request only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;

namespace CYDAVIK.WebServices.V1
{
    public class BaseWebServicesController : MonoBehaviour, IWebServicesConsumer
    {
        private bool m_autoCookies = true;
        private Dictionary<string, string> m_requestHeaders;

        public virtual void Awake()
        {
        }

        public virtual void Initialize()
        {
            m_autoCookies = true;
            m_requestHeaders = null;
        }

        public void DisableAutoCookies()
        {
            m_autoCookies = false;
        }

        public void SetHeadersForRequest(Dictionary<string, string> headers)
        {
            m_requestHeaders = headers;
        }

        public void SendRequest<T>(string uri, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse
        {
            HTTPRequest request = CreateRequest(uri, jsonParams, callback, onFailure, onTimeout);
            if (request != null)
            {
                request.Send();
            }
        }

        public void SendRequestWithBinaryData<T>(string uri, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse
        {
            HTTPRequest request = CreateRequest(uri, jsonParams, callback, onFailure, onTimeout);
            if (request != null)
            {
                request.AddBinaryData(fieldNameBinaryData, contentBinaryData, fileNameBinaryData);
                request.Send();
            }
        }

        private HTTPRequest CreateRequest<T>(string uri, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse
        {
            Uri target;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out target))
            {
                Debug.LogError("BaseWebServicesController: Invalid request url: " + uri);
                if (onFailure != null)
                {
                    onFailure();
                }
                return null;
            }

            HTTPRequest request = new HTTPRequest(target, HTTPMethods.Post, (originalRequest, response) =>
            {
                OnRequestFinished(originalRequest, response, callback, onFailure, onTimeout);
            });
            request.IsCookiesEnabled = m_autoCookies;

            if (m_requestHeaders != null)
            {
                foreach (KeyValuePair<string, string> header in m_requestHeaders)
                {
                    request.SetHeader(header.Key, header.Value);
                }
                m_requestHeaders = null;
            }

            if (jsonParams != null)
            {
                foreach (KeyValuePair<string, string> field in jsonParams)
                {
                    request.AddField(field.Key, field.Value ?? string.Empty);
                }
            }

            return request;
        }

        private void OnRequestFinished<T>(HTTPRequest originalRequest, HTTPResponse response, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse
        {
            if (originalRequest.State == HTTPRequestStates.TimedOut || originalRequest.State == HTTPRequestStates.ConnectionTimedOut)
            {
                Debug.LogWarning("BaseWebServicesController: Request timed out: " + originalRequest.Uri);
                if (onTimeout != null)
                {
                    onTimeout();
                }
                return;
            }

            if (originalRequest.State != HTTPRequestStates.Finished || response == null || !response.IsSuccess)
            {
                Debug.LogWarning("BaseWebServicesController: Request failed: " + originalRequest.Uri);
                if (onFailure != null)
                {
                    onFailure();
                }
                return;
            }

            T result = null;
            try
            {
                result = JsonConvert.DeserializeObject<T>(response.DataAsText);
            }
            catch (Exception e)
            {
                Debug.LogError("BaseWebServicesController: Could not read the reply of " + originalRequest.Uri + ": " + e.Message);
            }

            if (result == null)
            {
                if (onFailure != null)
                {
                    onFailure();
                }
                return;
            }

            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
