/*
 * Synapse command that reports download progress for one asset type: which DownloadedAssetType is
 * loading now and what part of that type has loaded.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;


namespace CYDAVIK.DalneTia
{
    //событие для отправки силами скрипта ALLAssets, а ловится в Экран Лоадинга

    public class ChangeAllAssetsDownloadingProgress : SynapseCommand
    {
        /// <summary>
        /// Leaves the asset type at its enum default and the progress at 0 until the properties are
        /// set.
        /// </summary>
        public ChangeAllAssetsDownloadingProgress()
        {

        }
        public ChangeAllAssetsDownloadingProgress(DownloadedAssetType whatAssetTypeLoadedNow, float whatPartIsLoadedOfThisFileType)
        {
            this.whatAssetTypeLoadedNow = whatAssetTypeLoadedNow;
            this.whatPartIsLoadedOfThisFileType = whatPartIsLoadedOfThisFileType;
        }

        /// <summary>
        /// No range check is made; the value is stored exactly as the sender passes it.
        /// </summary>
        public float whatPartIsLoadedOfThisFileType { get; set; }
        public DownloadedAssetType whatAssetTypeLoadedNow { get; set; }

    }
}
