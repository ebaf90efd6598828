/*
 * A command that reports whether a server connection exists. The constructor copies its argument
 * into m_hasConnection, which is otherwise false.
 */
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
	public class ServerConnectionSC : SynapseCommand
	{
		public bool m_hasConnection = false;
		public ServerConnectionSC( bool hasInternet )
		{
			m_hasConnection = hasInternet;
		}
	}
}
