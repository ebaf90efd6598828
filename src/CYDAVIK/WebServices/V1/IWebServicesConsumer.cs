/*
 * Declares setup and two request calls, one of which also sends a named binary file; each call
 * reports through a typed success callback, a failure action or a timeout action.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public interface IWebServicesConsumer
    {
        void Initialize();
        void SendRequest      <T>(string uri, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse;
        void SendRequestWithBinaryData<T>(string uri, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> callback, Action onFailure, Action onTimeout) where T : WebServicesResponse;
    }
}
