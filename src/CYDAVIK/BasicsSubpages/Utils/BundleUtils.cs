/*
 * Debug helper that logs a bundle's name, its file count, and each entry's name and runtime type.
 */
using UnityEngine;
using CYDAVIK.Core.Bundles.V1B;

using CYDAVIK.UnityAudio.V1;

using Ionic.Zip;
using CYDAVIK.Core.V1;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class BundleUtils
    {
        public BundleUtils()
        {
        }

        public static void PrintBundleContent(BundlePackage bundle)
        {
            Debug.Log("Bundle, " + bundle.name + " = " + bundle);

            string szBundleContent = string.Empty;
            szBundleContent += "\nBundleDownloaded = " + bundle.name;
            szBundleContent += "\nTotal Of Files = " + bundle.fileCount;
            // Repeats the file count as the heading of the list.
            szBundleContent += "\nFiles list:  " + bundle.fileCount;
            foreach (BundlePackage.BundleObject auxBundle in bundle.bundle)
            {
                // Calls GetType on each entry's m_object, so every entry needs a non-null object.
                szBundleContent += "\n\tauxBundle = " + auxBundle.m_name + " type = " + auxBundle.m_object.GetType().ToString();
            }
            Debug.Log("BundleContent = " + szBundleContent);
        }
    }
}
