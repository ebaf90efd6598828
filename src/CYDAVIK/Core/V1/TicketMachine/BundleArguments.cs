using System;
using Newtonsoft.Json;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// One bundle asked of unity_get_bundles: its key and variant, for this platform.
	/// </summary>
	[Serializable]
	public class BundleArguments
	{
		[JsonProperty("bundle_key")]
		public string bundleKey;
		[JsonProperty("variant")]
		public string variant;
		[JsonProperty("platform")]
		public string platform;

		public BundleArguments(string bundleKey, string variant)
		{
			this.bundleKey = bundleKey;
			this.variant = variant;
			this.platform = PlatformHelper.PlatformName;
		}
	}
}
