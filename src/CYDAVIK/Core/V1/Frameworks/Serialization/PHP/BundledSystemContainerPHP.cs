using System.Collections.Generic;


namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class BundledSystemContainerPHP
	{
		public string					default_variant = "NoVariant";
		public List<string>				supported_variants = new List<string>();
		public string					default_quality = "sdpi";
		public List<string>				supported_qualities = new List<string>();
		public List<string> 			supported_devices = new List<string>();
		public string					bundle_filename = "Classroom.unity3d";
		public string					bundle_json_filename = "Classroom.unity3d_output.json";
		public BundleInfo				bundle_info = new BundleInfo();

		/// <summary>
		/// Adds the manifest of one platform, quality and variant to the build data
		/// and updates the default and supported values.
		/// </summary>
		/// <param name="bundleName">Bundle file mane, for example MyCollableAppName.unity3d</param>
		/// <param name="jsonFileName">Json container file mane, for example MyCollableAppName.unity3d_output.json</param>
		/// <param name="platform">The target platform Android, iPhon, Win etc</param>
		/// <param name="quality">Quality of resurces (for example qhd, hd, sdpi)</param>
		/// <param name="variant">Variant name, for example "NoVariant"</param>
		/// <param name="manifestInfo">The manifest for PackageMetadata current Bundle system</param>
		public void AddToBuildData(string bundleName, string jsonFileName, string platform, string quality, string variant, ManifestInfo manifestInfo)
		{

			PlatformInfo platformInfo;
			if (!bundle_info.platforms.TryGetValue(platform, out platformInfo))
			{
				platformInfo = new PlatformInfo();
			}

			QualityInfo qualityInfo;
			if (!platformInfo.qualities.TryGetValue(quality, out qualityInfo))
			{
				qualityInfo = new QualityInfo();
			}

			VariantInfo variantInfo = new VariantInfo();
			variantInfo.manifest = manifestInfo;


			qualityInfo.Add(variant, variantInfo);

			platformInfo.qualities[quality] = qualityInfo;

			bundle_info.platforms[platform] = platformInfo;

			default_variant = variant;
			if (!supported_variants.Contains(variant))
			{
				supported_variants.Add(variant);
			}

			default_quality = quality;
			bundle_filename = bundleName;
			bundle_json_filename = jsonFileName;

			if (!IsPlatformAlreadyInList(platform))
			{
				supported_devices.Add(platform);
			}
			if (!IsQualityAlreadyInList(quality))
			{
				supported_qualities.Add(quality);
			}
		}


		bool IsPlatformAlreadyInList(string platform)
		{
			foreach (string s in supported_devices)
			{
				if (s == platform )
				{
					return true;
				}
			}
			return false;
		}

		bool IsQualityAlreadyInList(string quality)
		{
			foreach (string s in supported_qualities)
			{
				if (s == quality )
				{
					return true;
				}
			}
			return false;
		}

	}
}
