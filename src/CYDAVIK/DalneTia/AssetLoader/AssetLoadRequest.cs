/*
 * Plain data holder for one asset load: its lifecycle, source, partial path, bundle and variant
 * keys, and a bundle version.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.AssetLoader
{
    public class AssetLoadRequest
    {
        public AssetLifeCycleType     m_assetLifeCycle;
        public AssetSource            m_source;
        public string                 m_partialAssetPath;

        public string                 m_assetBundleKey;
        public string                 m_variant;
        public string                 m_bundleKey;
        /// <summary>
        /// Defaults to 1 and is sent as the second element of the bundle endpoint arguments.
        /// </summary>
        public int                    m_bundleVersion = 1;
    }
}
