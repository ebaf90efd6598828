/*
 * Integration test for an accepted session. On resource enumeration it logs in through the web
 * services wrapper's member_login endpoint and forwards the returned user data as a login success.
 * It passes once the webview-validated command arrives with user data carrying the expected master
 * ID.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

using System.Collections.Generic;

using CYDAVIK.DalneTia.Models.UserDataPayload;

using CYDAVIK.ResourceEnumerate;

using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
    public class SuccessfulAppSessionValidationTest  : MonoBehaviour
		, ISynapseListener<ResourceEnumerateSC>
		, ISynapseListener<UnityWebviewValidatedSC>
	{
		public void HandleSC (ResourceEnumerateSC command)
		{
			// The arguments value is a JSON array string of the credentials, sent alongside a
			// platform tag for iOS.
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{ "arguments", "[\"tester@test.example\",\"password\"]" },
                { "platform", "PLATFORM_IOS" },
			};
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(
				"member_login",
				parameters,
				OnLoginComplete
			);
		}

        private void OnLoginComplete(CYDAVIKWebServicesResponse<UserDataModel> data)
        {
            Transmitter.instance.Send (new LoginSuccessSC(data.m_payload));
        }

		public void HandleSC (UnityWebviewValidatedSC command)
		{
			IntegrationTest.Assert (command.userDataPayloadAfterWebview != null);
			IntegrationTest.Assert (command.userDataPayloadAfterWebview.m_masterID == "153786300");
			IntegrationTest.Pass ();
		}
	}
}
