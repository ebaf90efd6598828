using System;

using CYDAVIK.Bundles.V2;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A bundle for ActivityBundleLoader to fetch: its key and variant, or a manifest given directly
    /// (when a url is given), and the callbacks run when it is loaded or failed.
    /// </summary>
    public class BundleLoadRequest
    {
        public string bundleId;
        public string variant;
        public BundleManifest manifestOverride;
        public Action<BundleLoadRequest> successCallback;
        public Action<BundleLoadRequest> failCallback;

        public BundleLoadRequest(string bundleId, string variant)
            : this(bundleId, variant, true)
        {
        }

        public BundleLoadRequest(string bundleId, string variant, bool isRequired, string url = null, Action<BundleLoadRequest> successCallback = null, Action<BundleLoadRequest> failCallback = null)
        {
            this.bundleId = bundleId;
            this.variant = variant;
            this.successCallback = successCallback;
            this.failCallback = failCallback;

            if (!string.IsNullOrEmpty(url))
            {
                manifestOverride = new BundleManifest
                {
                    Name = bundleId,
                    Key = bundleId,
                    Url = url,
                    IsRequired = isRequired
                };
            }
        }
    }
}
