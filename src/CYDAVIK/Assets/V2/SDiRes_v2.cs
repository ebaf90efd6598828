/*
 * Coordinates two asset-update phases and a request-based loader for streaming assets.
 * AssetStorageUpdater is a scene singleton. Its prepare coroutines rebuild a list of asset names,
 * and the after-server-init one first loads six resource lists one after another. The matching
 * count method reports that list's size and the per-index wait coroutine reads from it, so a
 * prepare step has to finish before the count or an index is used. StreamingAssetsStorage, a
 * second scene singleton, wraps a path, a suggested source and a sender into a
 * StreamingAssetRequest and runs a coroutine for it. StreamingAssetVariantSelector is a lazily
 * built single instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1.Network;
using DG.Tweening;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Puzzles.V1.Audio;
using UnityEngine.Networking;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Audio;

namespace CYDAVIK.Assets.V2
{
    public class AssetStorageUpdater : MonoBehaviour, IUpdateAfterLogin, IUpdateAfterServerInit
    {
        /// <summary>
        /// Set in Awake, so it is null until this component has awoken; if more than one instance
        /// wakes, the one that woke last is kept.
        /// </summary>
        public static AssetStorageUpdater instance { get; private set; }

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Passes the two temporary request-sync folders to CleaFolderInPD in this order: first the
        /// build-and-server one, then the server-only one.
        /// </summary>
        private void ClearTempAssets()
        {
            CleaFolderInPD("!SyncronizedAssets/!ForBuildAndServer/!AssetsSyncByRequestTemporary/");
            CleaFolderInPD("!SyncronizedAssets/!ForServer/!AssetsSyncByRequestTemporary/");
        }

        private void CleaFolderInPD(string pathInPD)
        {
        }

        /// <summary>
        /// Asset names for the after-login phase; each PrepareUpdateAfterLogin call replaces this
        /// with a new list, and WaitForResourcesUpdateAfterLogin reads it by index.
        /// </summary>
        List<string> assetsForUpdateAfterLogin = new List<string>();

        /// <summary>
        /// Names for the after-server-init phase; replaced with a new list each time
        /// PrepareUpdateAfterServerInit reaches its collection step.
        /// </summary>
        List<string> assetsForUpdateAfterServerInit = new List<string>();

        public IEnumerator PrepareUpdateAfterLogin()
        {
            // Starting from a new list means names from an earlier call are not kept.
            assetsForUpdateAfterLogin = new List<string>();

            CollectDiffrenceBetweenRemoteAndPD("!ForBuildAndServer/!AssetsSyncAfterLogin");
            CollectDiffrenceBetweenRemoteAndPD("!ForServer/!AssetsSyncAfterLogin");

            yield break;
        }

        private void CollectDiffrenceBetweenRemoteAndPD(string path)
        {
        }

        public IEnumerator WaitForLoadResourcesList(string path, StreamingAssetsSourceType sourceType)
        {
            yield break;
        }

        /// <summary>
        /// Defines the valid index range for WaitForResourcesUpdateAfterLogin, 0 to Count - 1; it
        /// returns 0 before any preparation because the field starts as an empty list.
        /// </summary>
        public int GetUpdatedElementAfterLoginCount()
        {
            return assetsForUpdateAfterLogin.Count;
        }

        public IEnumerator WaitForResourcesUpdateAfterLogin(int resIndex)
        {

            // Loads the named asset through BundleStorage and finishes when that coroutine
            // finishes; an index outside 0..Count-1 throws ArgumentOutOfRangeException when the
            // coroutine is first advanced.
            yield return BundleStorage.instance.WaitForGameObject(assetsForUpdateAfterLogin[resIndex]);
        }

        public IEnumerator PrepareUpdateAfterServerInit()
        {
            // Each yield waits for the previous coroutine, so the six lists load strictly in turn:
            // build-only first, then the shared list from SA_REMOTE, SA_IN_PD and SA_IN_BUILD,
            // then the server-only list from SA_IN_PD and SA_REMOTE.
            yield return WaitForLoadResourcesList("!ForBuild/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_BUILD);
            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_REMOTE);
            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_PD);
            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_BUILD);
            yield return WaitForLoadResourcesList("!ForServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_PD);
            yield return WaitForLoadResourcesList("!ForServer/StreamingAssets.json", StreamingAssetsSourceType.SA_REMOTE);
            // The reset happens only after all six loads, so during them the count still reports
            // the previous run's names.
            assetsForUpdateAfterServerInit = new List<string>();

            CollectDiffrenceBetweenRemoteAndPD("!ForBuildAndServer/!AssetsSyncAfterServerInit");
            CollectDiffrenceBetweenRemoteAndPD("!ForServer/!AssetsSyncAfterServerInit");
        }

        /// <summary>
        /// Returns 0 until PrepareUpdateAfterServerInit has passed its reset and collection steps.
        /// </summary>
        public int GetUpdatedElementAfterServerInitCount()
        {
            return assetsForUpdateAfterServerInit.Count;
        }

        public IEnumerator WaitForResourcesUpdateAfterServerInit(int resIndex)
        {
            yield break;
        }
    }


    /// <summary>
    /// Carries one load through the streaming-asset coroutines. The constructor fixes the asset
    /// name, the suggested source and the sender; the other properties stay null or at the enum
    /// default until something sets them.
    /// </summary>
    public class StreamingAssetRequest
    {
        public StreamingAssetRequest(string assetName, StreamingAssetsSource recomendedAssetBundleSource, object sender)
        {
            this.assetName = assetName;
            this.recomendedAssetBundleSource = recomendedAssetBundleSource;
            this.sender = sender;
        }

        public BundleDescription bundleDescriptionWhenBuild { get; set; }

        public string variant { get; set; }

        public string fullPath { get; set; }

        public string bundleName { get; set; }

        public string assetName { get; set; }

        public string perfectMatch { get; set; }

        public StreamingAssetsSource recomendedAssetBundleSource { get; set; }

        public StreamingAssetsSource targetAssetBundleSource { get; set; }

        public object sender { get; set; }
    }

    /// <summary>
    /// Created on the first read of instance and returned on every later read; the private
    /// constructor stops other classes from making more.
    /// </summary>
    public class StreamingAssetVariantSelector
    {
        static StreamingAssetVariantSelector m_instance;

        private StreamingAssetVariantSelector()
        {

        }

        public static StreamingAssetVariantSelector instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new StreamingAssetVariantSelector();
                }
                return m_instance;
            }
        }


    }

    public class StreamingAssetsStorage : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so calls made through it before this component wakes see null.
        /// </summary>
        public static StreamingAssetsStorage instance { get; private set; }

        void Awake()
        {
            instance = this;
        }

        public void GetBytes(string filePath, GetBytesCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetText(string filePath, GetTextCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
            // The path becomes the request's asset name. The coroutine runs on this component, so
            // it stops if the GameObject is deactivated or destroyed.
            StreamingAssetRequest request = new StreamingAssetRequest(filePath, recomendedSource, sender);
            StartCoroutine(WaitForGetText(request, callback));
        }

        public void GetImage(string filePath, GetTexture2DCallback callback, TextureFormat format = TextureFormat.ARGB32, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetAudio(string filePath, GetAudioClipCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }
        //=========================================================
        //=========================From list=======================

        public void GetBytesList(List<string> filePath, GetBytesListCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetTextList(List<string> filePath, GetTextListCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetImageList(List<string> filePath, GetTexture2DListCallback callback, TextureFormat format = TextureFormat.ARGB32, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        public void GetAudioList(List<string> filePath, GetAudioClipListCallback callback, object sender = null, StreamingAssetsSource recomendedSource = StreamingAssetsSource.REGULAR)
        {
        }

        //=========================================================
        //=========================================================
        //=========================Waits===========================
        //=========================================================
        //=========================================================
        public IEnumerator WaitForGetBytes(StreamingAssetRequest request, GetBytesCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetText(StreamingAssetRequest request, GetTextCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetImage(StreamingAssetRequest request, GetTexture2DCallback callback)
        {
            yield return null;
        }

        public IEnumerator WaitForGetAudio(StreamingAssetRequest request, GetAudioClipCallback callback)
        {
            yield return null;
        }
        //=========================================================
        //=========================================================
        //=========================CallBacks-======================
        //=========================================================
        //=========================================================
        public delegate void GetBytesCallback(bool isSuccess, byte[] result, AssetBundleRequest request);
        /// <summary>
        /// Single-item callbacks receive a success flag, the result and an AssetBundleRequest; the
        /// list variants take lists for both the results and the requests.
        /// </summary>
        public delegate void GetBytesListCallback(bool isSuccess, List<byte[]> result, List<AssetBundleRequest> requestList);
        public delegate void GetTextCallback(bool isSuccess, string result, AssetBundleRequest request);
        public delegate void GetTextListCallback(bool isSuccess, List<string> result, List<AssetBundleRequest> requestList);
        public delegate void GetTexture2DCallback(bool isSuccess, Texture2D image, AssetBundleRequest request);
        public delegate void GetTexture2DListCallback(bool isSuccess, List<Texture2D> image, List<AssetBundleRequest> requestList);
        public delegate void GetAudioClipCallback(bool isSuccess, AudioClip clip, AssetBundleRequest request);
        public delegate void GetAudioClipListCallback(bool isSuccess, List<AudioClip> clips, List<AssetBundleRequest> requestList);
    }

}
