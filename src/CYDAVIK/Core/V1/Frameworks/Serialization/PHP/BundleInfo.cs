/*
 * Maps platform names to PlatformInfo. Add uses Dictionary.Add, so adding the same platform name
 * twice throws ArgumentException.
 */
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class BundleInfo
	{
		public Dictionary<string, PlatformInfo>  platforms = new Dictionary<string, PlatformInfo>();
		public BundleInfo()
		{
		}

		public void Add (string platform, PlatformInfo platformInfo)
		{
			
			platforms.Add (platform, platformInfo);
		}

	}
}
