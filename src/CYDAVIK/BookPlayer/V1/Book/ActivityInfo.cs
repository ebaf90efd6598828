using Newtonsoft.Json;

namespace CYDAVIK.BookPlayer.V1.Book
{
    /** ActivityInfo
     * This class is used to decode webservice_activity_info response
     * These structure is not key value, it based on return of webservie function so make sure you write variables as it is on class.
     * 
     * {
     *   "ActivityInfo": {
     *       "id": 1007,
     *       "type": "hyperlink"
     *   }
     * }
     * 
     */
	public class ActivityInfo
	{
		[JsonProperty("id")]
		public int id;

		[JsonProperty("icon")]
	   	public string icon;

		[JsonProperty("name")]
		public string name;

		[JsonProperty("type")]
		public string type;

		[JsonProperty("url")]
		public string url;

		[JsonProperty("description")]
		public string description;

		[JsonProperty("flash_only")]
		public int flash_only;
        
		[JsonProperty("sound")]
		public string sound;

		[JsonProperty("icontext")]
		public string icontext;
	};
}
