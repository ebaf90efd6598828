/*
 * Abstract component that holds a package's named assets, serialized on a bundle prefab, and looks
 * them up by name. BundleManager reads one of its subclasses off a loaded prefab, so the list and
 * metadata here are the prefab's serialized values unless Initialize resets them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CYDAVIK.Core.Bundles.V1B
{
	[System.Serializable]
	public abstract class BundlePackage: MonoBehaviour
	{
		[System.Serializable]
		public class BundleObject
		{
			public string m_name;
			public UnityEngine.Object m_object;
			
			public BundleObject(string name, UnityEngine.Object obj)
			{
				m_name = name;
				m_object = obj;
			}
		}

		[SerializeField]
		protected List<BundleObject> m_bundle;
		public List<BundleObject> bundle
		{
			get{
				return m_bundle;
			}
		}

		[SerializeField]
		protected BundlePackageMetadata m_metadata;
		public BundlePackageMetadata metadata
		{
			get
			{
				return m_metadata;
			}
		}

		public int fileCount
		{
			get{ return m_bundle.Count; }
		}

		/// <summary>
		/// Replaces both the asset list and the metadata with empty ones, discarding any serialized
		/// contents.
		/// </summary>
		public virtual void Initialize()
		{
			m_bundle = new List<BundleObject>();
			m_metadata = new BundlePackageMetadata();
		}

		/// <summary>
		/// When several entries share a name, the first one wins. A missing name logs an error and
		/// returns null.
		/// </summary>
		public virtual Object GetAsset(string assetKey)
		{
			if(bundle.Find(x => x.m_name == assetKey) != null)
			{
				Object asset = bundle.Find(x => x.m_name == assetKey).m_object;
				return asset;
			}
			else
			{
				Debug.LogError("Bundle package does not contain asset with name " + assetKey);
			}
			return null;
		}

		public virtual void GetAsset<T>(string assetName, Action<T> success, Action<string> fail, bool aSync = false) where T:class
		{
            // aSync is reset here, so the lookup always runs synchronously and calls back before
            // this method returns.
            aSync = false;
            if(aSync)
			{
				StartCoroutine(GetAssetAsync<T>(assetName, success, fail));
			}
			else
			{ 
				if(bundle.Find(x => x.m_name == assetName) != null)
				{
					T asset = bundle.Find(x => x.m_name == assetName).m_object as T;
					if(success != null)
					{
						success(asset);
					}
				}
				else
				{
					if(fail != null)
					{
						fail("Asset not found");
					}
				}
			}
		}

		/// <summary>
		/// Finishes in the frame it starts in, because it only yields after the callback has run.
		/// </summary>
		protected virtual IEnumerator GetAssetAsync<T>(string assetName, Action<T> success, Action<string> fail) where T:class
		{
			if(bundle.Find(x => x.m_name == assetName) != null)
			{
				T asset = bundle.Find(x => x.m_name == assetName).m_object as T;
				if(success != null)
				{
					success(asset);
				}
			}
			else
			{
				if(fail != null)
				{
					fail("Asset not found");
				}
			}

			yield break;
		}//method

		public void AddFile(Object file)
		{
			// Duplicates are detected by object reference, not by name, so two different objects
			// with the same name are both added.
			if(bundle.Find(x => x.m_object == file) == null)
			{
				bundle.Add(new BundleObject(file.name, file));
			}
			else
			{
				Debug.LogError("Package already contains asset with key:" + file.name);
			}
		}
	}//class
}//namespace
