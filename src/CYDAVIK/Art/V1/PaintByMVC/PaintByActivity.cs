/*
 * Flattens a paint-by start payload into plain fields: the activity name, the first bundle path,
 * the levels re-typed as an object dictionary, and their count.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByActivity
    {
        public string m_paintByActivityName;
        public string m_bundleUrl;
        public string m_fakeBundlePackageName;

        public int m_numberOfLevels;

        public Dictionary<string, object> m_levels;

        public BundledSystemContainer m_bundleSystemContainer;

        public PaintByActivity(StartPaintByActivityPayload<PaintByLevel> paintByPayload)
        {
            m_paintByActivityName = paintByPayload.m_engineInfo.m_activityInfo.m_name;

            // Takes element 0 of the bundle path values, so an empty path map throws here; with
            // several paths, the one used follows the dictionary's enumeration order.
            m_bundleUrl = paintByPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);

            m_levels = paintByPayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => (object)k.Value);
            m_numberOfLevels = m_levels.Keys.Count();

            m_fakeBundlePackageName = "bundle.unity3d";
        }
    }
}
