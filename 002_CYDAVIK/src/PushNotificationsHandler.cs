using UnityEngine;
using CYDAVIK.Utilities.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Scenes.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using CYDAVIK.TabletServicesSystem.V1;

public class PushNotificationsHandler : MonoBehaviour, ISynapseListener<UnityWebviewValidatedSC>
{
    public void HandleSC(UnityWebviewValidatedSC logInSuccess)
    {
        
    }
}
