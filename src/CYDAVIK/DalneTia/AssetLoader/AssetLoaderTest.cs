/*
 * A MonoBehaviour whose Start only initializes the web services wrapper. It also defines four
 * private handlers that take a success flag and a loaded asset and log what they receive; no code
 * here calls them.
 */
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.DalneTia.AssetLoader
{
    class AssetLoaderTest : MonoBehaviour
    {
        void Start()
        {
            CYDAVIK.WebServices.V1.WebServicesWrapper.instance.Initialize();
        }
        // Get AudioClip
        private void OnAudioLoaded(bool isSuccess, AudioClip audio)
        {
            Debug.Log("AssetLoaderTest, isSuccess = " + isSuccess);
            Debug.Log("AssetLoaderTest, audio = " + audio);
        }

        // Get Sprite
        private void OnGetSpriteLoaded(bool isSuccess, Sprite sprite)
        {
            Debug.Log("AssetLoaderTest, isSuccess = " + isSuccess);
            Debug.Log("AssetLoaderTest, sprite = " + sprite);
            // This reads sprite.name directly, so a failed load that passes a null sprite throws
            // after the first two logs.
            Debug.Log("AssetLoaderTest, sprite.name = " + sprite.name);
        }

        // Get GameObject
        private void OnGetGameObject(bool isSuccess, GameObject go)
        {
            Debug.Log("AssetLoaderTest, isSuccess = " + isSuccess);
            Debug.Log("AssetLoaderTest, Gameobject = " + go);
            // Dereferences go, so a null result throws after the first two logs.
            Debug.Log("AssetLoaderTest, sprite.name = " + go.name);
        }

        // Get TextAsset
        private void OnTextLoaded(bool isSuccess, TextAsset p_text)
        {
            Debug.Log("AssetLoaderTest, isSuccess = " + isSuccess);
        }
    }
}
