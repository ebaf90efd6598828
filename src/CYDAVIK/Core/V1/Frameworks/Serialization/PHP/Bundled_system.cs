using System.Collections.Generic;
using CYDAVIK.Core.Bundles.V1B;

namespace CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class ManifestInfo
	{
		/// <summary>
		/// list of all bandle sabpackage
		/// </summary>
		public List<BundlePackageMetadata>	packages = new List<BundlePackageMetadata>(); 

		public BundledSystemMetadata		metadata = new BundledSystemMetadata();
	}

	public class PlatformInfo
	{
		/// <summary>
		/// Contains the string key to the quality variation at bundled_system["bundle_info"][platform]
		/// </summary>
		public Dictionary<string,QualityInfo> qualities = new Dictionary<string,QualityInfo>(); 


		public void Add(string quality, QualityInfo qualityInfo)
		{
			qualities.Add(quality, qualityInfo);
		}

	}

	public class QualityInfo
	{
		/// <summary>
		/// contains the string key to the manifests variation at bundled_system["bundle_info"][platform][quality}
		/// </summary>
		public Dictionary<string,VariantInfo>  	variants = new Dictionary<string,VariantInfo>();

		public void Add(string variant, VariantInfo variantInfo)
		{
			variants.Add(variant, variantInfo);
		}
	}

	public class VariantInfo
	{
		public ManifestInfo manifest = new ManifestInfo();
	}

}
