/*
 * Integration test for a rejected session. When resource enumeration is announced, it sends a
 * login success built from the JSON login response in the assigned text asset. The test passes if
 * the session is then ended and fails if the webview is reported as validated.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

using CYDAVIK.DalneTia.Models.UserDataPayload;

using CYDAVIK.ResourceEnumerate;

using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
	public class FailedAppSessionValidationTest  : MonoBehaviour
		, ISynapseListener<ResourceEnumerateSC>
		, ISynapseListener<EndSessionSC>
        , ISynapseListener<UnityWebviewValidatedSC>
    {
		public TextAsset loginPayload;

		public void HandleSC(ResourceEnumerateSC command)
		{
			CYDAVIKWebServicesResponse<UserDataModel> userData = JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<UserDataModel>>(loginPayload.text);
			Transmitter.instance.Send (new LoginSuccessSC(userData.m_payload));
		}

		public void HandleSC (UnityWebviewValidatedSC command)
		{
			IntegrationTest.Fail ();
		}

		public void HandleSC (EndSessionSC command)
		{
			IntegrationTest.Pass ();
		}
	}
}
