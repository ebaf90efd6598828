/*
 * JSON shape of the scene-mapping resource: a "scenes" object mapping requested names to targets.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace CYDAVIK.Core.V1.Scenes
{
	public class ScenesContainer
	{
        [JsonProperty("scenes")]
        public Dictionary<string, string> scenes = new Dictionary<string, string>();

		public ScenesContainer()
		{
		}
	}
}
