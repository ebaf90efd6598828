using System;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// An entry of the ticket machine's map from site areas to activity kinds, serialised on the machine's prefab.
	/// </summary>
	[Serializable]
	public class SiteAreaMetatypeMap
	{
	}
}
