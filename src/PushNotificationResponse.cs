/*
 * Web-service response whose JSON "success" flag is read into m_success.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

public class PushNotificationResponse : WebServicesResponse
{
    [JsonProperty("success")]
    public bool m_success;
}
