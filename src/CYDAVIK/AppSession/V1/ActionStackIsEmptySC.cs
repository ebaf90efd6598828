/*
 * Empty command; AppSessionManager answers it by opening the end-session confirmation popup.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.AppSession.V1
{
	public class ActionStackIsEmptySC : SynapseCommand
	{
		public ActionStackIsEmptySC()
		{
		}
	}
}
