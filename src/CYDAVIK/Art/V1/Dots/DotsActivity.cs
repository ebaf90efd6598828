/*
 * Copies the values a dots activity needs out of a StartDotsActivityPayload into plain public
 * fields, once, in the constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.Core.Bundles.V1B;
using UnityEngine.Assertions;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotsActivity
	{
		//game variables
		public string m_dotsActivityName;
		public string m_defaultTool;
		public string m_defaultFillMode;
		public string m_backgroundImagePath;
		public string m_bundleUrl;

		//levels
		public Dictionary<string, object> m_levels;
		public int m_numberOfLevels;

		//other props
		public string m_fakeBundlePackageName;
		public BundledSystemContainer m_bundleSystemContainer;

		public DotsActivity(StartDotsActivityPayload<DotsLevel> dotsPayload)
		{
			m_dotsActivityName = dotsPayload.m_engineInfo.m_activityInfo.m_name;
			m_defaultTool = dotsPayload.m_engineInfo.m_contentInfo.m_defaultTool;
			m_defaultFillMode = dotsPayload.m_engineInfo.m_contentInfo.m_defaultFillMode;
			// ElementAt(0) takes the first value in the dictionary's enumeration order and throws
			// if m_bundlePaths is empty.
			m_bundleUrl = dotsPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);
			// Builds a new dictionary with each level boxed as object, so adding or removing
			// payload levels later does not change m_levels.
			m_levels = dotsPayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => (object) k.Value);
			
			m_numberOfLevels = m_levels.Keys.Count();
			
			// Keeps only the bare file name, so "images/bg.png" becomes "bg".
			m_backgroundImagePath = Path.GetFileNameWithoutExtension(dotsPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
			m_fakeBundlePackageName = "bundle.unity3d";
		}
	}
}
