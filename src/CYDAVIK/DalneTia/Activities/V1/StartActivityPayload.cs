using Newtonsoft.Json;

using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// Reply of the start activity service: the id of the game result that the end/cancel calls refer to.
	/// </summary>
	public class StartActivityPayload : Payload
	{
		[JsonProperty("game_result_id")]
		public long m_game;
	}
}
