/*
 * Kept so old callers still compile. instance always logs an error and returns null, and
 * BundleLoader only logs an error without loading anything.
 */
using System;
using UnityEngine;
using CYDAVIK.Core.Bundles.V1B;

namespace CYDAVIK.Core.Bundles.V1B
{
	public class BundleUtility : MonoBehaviour
	{
		public static BundleUtility instance
		{
			get
			{
				Debug.LogError("BundleUtility is obsolete, remove from code");
				return null;
			}
		}
		
		public void BundleLoader(string jsonUrl, string bundleUrl, Action success, Action partialSuccess, Action fail)
		{
			Debug.LogError("[BundleLoader:]Calling obsolete method BundleUtility.BundleLoader()! Remove BundleUtility from code");
		}
	}
}
