/*
 * Serializable data types for bundle packages. BundleManifest holds the per-bundle server fields
 * that BundleLoadTool copies into BundlePackageMetadata. BundledSystemContainer wraps a manifest
 * that lists the packages plus metadata for the whole system. The JsonProperty names map the
 * fields to JSON keys, and the metadata fields also carry PhpProperty names.
 */
using System;
using CYDAVIK.Bundles.V2;
using CYDAVIK.Core.V1.Frameworks.Serialization.PHP;
using Newtonsoft.Json;

namespace CYDAVIK.Core.Bundles.V1B
{
	[Serializable]
	public class BundleManifest
	{
		public string name { get; set; }
		
		public string key { get; set; }

		public string url { get; set; }
		
		public bool isRequired { get; set; }
		
		public int storagePriority { get; set; }
		
		public uint crc { get; set; }

		public int version { get; set; }
		
		public PackageType packageType { get; set; }

		public BundledContentType bundledContentType { get; set; }
	}

	[System.Serializable]
	public class BundlePackageMetadata
	{
		public string m_packageName;
		public string m_url;
		public bool m_isRequired;
		public bool m_loadAsync;
		public int m_priority;
		public int m_version;
		public uint m_crc;
		
		public PackageType m_packageType;
		public BundledContentType m_bundleType;

		/// <summary>
		/// A package with no explicit settings is required, mixed content and permanent, so
		/// BundleManager fetches it through the cache.
		/// </summary>
		public BundlePackageMetadata()
		{
			m_packageName = string.Empty;
			m_url = string.Empty;
			m_isRequired = true;
			m_loadAsync = true;
			m_priority = 0;
			m_version = 0;
			m_crc = 0;
			m_packageType = PackageType.PERMANENT;
			m_bundleType = BundledContentType.MIXED;
		}

	}

	[System.Serializable]
	public class BundledSystemManifest
	{
		[JsonProperty("packages")]
		public System.Collections.Generic.List<BundlePackageMetadata> m_packages;
		
		[JsonProperty("metadata")]
		public BundledSystemMetadata m_metadata;
		
		/// <summary>
		/// The package list is never null after construction, so loops over it need no null check.
		/// </summary>
		public BundledSystemManifest()
		{
			m_packages = new System.Collections.Generic.List<BundlePackageMetadata>();
		}
	}

	[System.Serializable]
	public class BundledSystemContainer
	{
		[JsonProperty("manifest")]
		public BundledSystemManifest m_manifest; 

		/// <summary>
		/// Overwrites the manifest's metadata, so the values passed here replace any deserialized
		/// ones.
		/// </summary>
		public void Initialize(BundledSystemManifest manifest, BundledSystemMetadata metadata)
		{
			m_manifest = manifest;
			m_manifest.m_metadata = metadata;
		}
	}//class

	[Serializable]
	public class BundledSystemMetadata
	{
		[PhpProperty("platform")]
		[JsonProperty("platform")]
		public Platform m_platform;

		[JsonProperty("site_area")]
		[PhpProperty("site_area")] 
		public uint m_siteArea;
		
		/// <summary>
		/// DownloadFailed combines this flag with each package's own flag to decide whether the
		/// failure callback runs.
		/// </summary>
		[PhpProperty("is_required")] 
		[JsonProperty("is_required")]
		public bool m_isRequired;
		
		[PhpProperty("storage_priority")] 
		[JsonProperty("storage_priority")]
		public int m_storagePriority;
	}
}//namespace
