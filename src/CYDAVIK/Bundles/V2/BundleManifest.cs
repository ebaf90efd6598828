namespace CYDAVIK.Bundles.V2
{
    public class BundleManifest
    {
        public string Name { get; set; }
        public string Key { get; set; }
        public string Url { get; set; }
        public bool IsRequired { get; set; }
        // this is priority in the storage
        // priority 2 will be in front of priority 5
        public int StoragePriority { get; set; }
        public uint Crc { get; set; }
        public int Version { get; set; }

        // some more misc settings
        public PackageType PackageType {get; set;}
        public string[] labels { get; set; }
        public bool isPermanent { get; set; }
        public string variance { get; set; }
        public string unityVersion { get; set; }
    }
}
