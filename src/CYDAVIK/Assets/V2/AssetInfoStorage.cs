/*
 * Parses a JSON list of bundle descriptions and indexes it by bundle path, so callers can check
 * whether a bundle exists and fetch its description. The constructor keeps the raw text,
 * deserializes it, rewrites each path with the platform folder name and splits off a dotted
 * suffix, then builds the map. Empty input or JSON that fails to deserialize leaves the map null;
 * both lookups then log an error and return false or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Bundles;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;

namespace CYDAVIK.Assets.V2
{
    public class AssetInfoStorage
    {
        public AssetInfoStorage(string fileContentWithBundlefileName)
        {
            content = fileContentWithBundlefileName;
            // Empty input returns before parsing, so bundleMapDescription stays null and the
            // lookups treat the storage as not loaded.
            if(string.IsNullOrEmpty(fileContentWithBundlefileName))
            {
                Debug.LogWarning("Can not parse bundle info");
                return;
            }
            ParseJson (fileContentWithBundlefileName);
            bundleMapDescription = ListToMap(this.bundleDescriptions);

            if(bundleMapDescription == null)
            {
                Debug.LogError("Info about bundles is null");
                return;
            }
            else
            {
                Debug.Log("Grab info about " + bundleMapDescription.Count + " bundles");
            }
        }

        List<BundleDescription> bundleDescriptions                                 { get; set; }

        public Dictionary<string, BundleDescription> bundleMapDescription          { get; set; }

        public string content                                                      { get; set; }

        void ParseJson (string fileContentWithBundlefileName)
        {
            try
            {
                bundleDescriptions = JsonConvert.DeserializeObject<List<BundleDescription>> (fileContentWithBundlefileName);
                foreach (var bundleDescription in this.bundleDescriptions)
                {
                    // Example: with a platform folder name of "Android", "./ui/shop.v2" becomes
                    // "Android/ui/shop.v2", which then splits into the path "Android/ui/shop" and
                    // keyTemp "v2". Replace changes every "./" in the path, not only a leading
                    // one.
                    bundleDescription.pathToBundle = bundleDescription.pathToBundle.Replace ("./", AssetPathConfig.instance.plafformFolderName + "/");
                    // Only the text before the first dot is kept as the path; with several dots,
                    // only the second part becomes keyTemp and the rest is dropped.
                    var parts = bundleDescription.pathToBundle.Split ('.');
                    bundleDescription.pathToBundle = parts[0];
                    if (parts.Length > 1)
                        bundleDescription.keyTemp = parts[1];
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed. If deserialization itself threw,
                // bundleDescriptions stays null and ListToMap returns null.
                Debug.LogException (e);
                Debug.LogError (string.Empty);
            }
        }

        Dictionary<string, BundleDescription> ListToMap(List<BundleDescription> list)
        {
            if (list == null)
            {
                return null;
            }

            var dictionary = new Dictionary<string, BundleDescription>();
            foreach (var el in list)
            {
                // Add throws on a duplicate path, for example two entries that differ only after
                // their first dot, and the constructor does not catch that exception.
                dictionary.Add(el.pathToBundle, el);
            }

            return dictionary;
        }

        public bool IsFileExist(string fileName)
        {
            if (bundleMapDescription == null)
            {
                Debug.LogError("Can not check exist file or not because bundel bundleMapDescription is empty");
                return false;
            }

            return bundleMapDescription.ContainsKey(fileName);
        }

        public BundleDescription GetDescritption(string fileName)
        {
            if (bundleMapDescription == null)
            {
                Debug.LogError("Can not check exist file or not because bundel bundleMapDescription is empty");
                return null;
            }

            if (fileName == null)
            {
                Debug.LogError("file name can not be null");
                return null;
            }

            BundleDescription value = null;
            // An unknown name leaves value null, so a null result means either not found or not
            // loaded.
            bundleMapDescription.TryGetValue(fileName, out value);
            return value;
        }
    }
}
