/*
 * Carries credentials to AppSessionManager, which sends them as a two-item JSON array to the login
 * endpoint.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.AppSession.V1
{
	public class CallLoginSC : SynapseCommand
    {
        public string Login;
        public string Password;


        public CallLoginSC(string login, string password)
        {
            Login = login;
            Password = password;
        }
    }
}
