/*
 * Component that registers as an ISynapseListener for UnityWebviewValidatedSC signals, receiving
 * each one through HandleSC.
 */
using UnityEngine;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

public class PushNotificationsHandler : MonoBehaviour, ISynapseListener<UnityWebviewValidatedSC>
{
    public void HandleSC(UnityWebviewValidatedSC logInSuccess)
    {
        
    }
}
