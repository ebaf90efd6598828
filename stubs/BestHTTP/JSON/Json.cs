// Stand-in for BestHTTP's JSON helper (BestHTTP.JSON.Json, paid Unity HTTP asset), written from the app's call
// Json.Encode(Dictionary<string,string>) in SubpageView.cs: compact JSON text, made with Newtonsoft.Json.
using Newtonsoft.Json;

namespace BestHTTP.JSON
{
	public static class Json
	{
		public static string Encode(object json)
		{
			return JsonConvert.SerializeObject(json, Formatting.None);
		}
	}
}
