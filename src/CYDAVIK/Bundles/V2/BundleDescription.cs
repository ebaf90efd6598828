/*
 * Describes one bundle for the V2 loader: its path, crc and labels, plus legacy fields that match
 * the V1 manifest. Both constructors and SetBundleDescription set clientBuildVersionForBundle to
 * the fixed constant.
 */
namespace CYDAVIK.Bundles.V2
{
    public class BundleDescription
    {
        private const string CLIENT_BUILD_VERSION_FOR_BUNDLE = "5.0_dev";

        public string keyTemp { get; set; }
        
        public BundleDescription()
        {
            clientBuildVersionForBundle = GetClientBranchVersionForBundle();
        }

        public BundleDescription(string pathToBundle, uint crc, string[] labels)
        {
            this.pathToBundle = pathToBundle;
            this.crc = crc;
            this.labels = labels;

            // isPermanent becomes true only if some label equals "Permanent" exactly, with
            // matching case. Null labels leave it false.
            if (labels != null)
            {
                foreach (var label in labels)
                {
                    if (label == "Permanent")
                    {
                        isPermanent = true;                        
                    }
                }                
            }
            
            clientBuildVersionForBundle = GetClientBranchVersionForBundle();            
        }
        
        public string pathToBundle { get; set; }
        
        public string[] labels { get; set; }
        
        public uint crc { get; set; }
        
        public bool isPermanent { get; set; }        
        
        public string clientBuildVersionForBundle { get; set; }
        
        public string variance { get; set; }

        //Legacy fields
        
        public string name { get; set; }

        public string key { get; set; }

        public string url { get; set; }

        public bool isRequired { get; set; }

        public int storagePriority { get; set; }

        public int version { get; set; }

        public PackageType packageType { get; set; }
        
        
        
        
        public string GetClientBranchVersionForBundle()
        {
            return CLIENT_BUILD_VERSION_FOR_BUNDLE;
        }


        /// <summary>
        /// Does not recompute isPermanent from the new labels, so the earlier value stays.
        /// </summary>
        public void SetBundleDescription(string path, string[] labelsSet, uint crcValue)
        {
            this.pathToBundle = path;
            this.labels = labelsSet;
            this.crc = crcValue;
            this.clientBuildVersionForBundle = GetClientBranchVersionForBundle();        }
    }
}
