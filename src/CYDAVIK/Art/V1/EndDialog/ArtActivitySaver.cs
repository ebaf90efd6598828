/*
 * Merges the drawing's layers into a cached texture and uploads it as a JPEG, reporting the result
 * through the ArtSaved event. One instance is located by its GameObject name or created under a
 * given parent. SaveArtActivityToTexture runs the merge command, and HandleOC stores the resulting
 * texture. Only after that does IsArtReady return true and allow SaveArtActivityToServer, which
 * needs the texture to encode.
 */
using UnityEngine;

using Newtonsoft.Json;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Art.V1.EndDialog
{
    public class ArtActivitySaver : MonoBehaviour, IListener, IMonoListener<MergeAllLayersDownOC>
    {
        private const string PREFAB_NAME = "ArtArtivitySaver";

        private const string CONTAINER_NAME = "ArtArtivitySaver";
        public delegate void ArtSavedDelegate(CYDAVIKWebServicesResponse<UserArtSavedPayload> payload);
        public event ArtSavedDelegate ArtSaved;

        /// <summary>
        /// Matches the EncodeToJPG call used for the upload body.
        /// </summary>
        static string m_formatImage = ".jpg";

        private Texture2D m_pic;

        public static ArtActivitySaver Create(Transform parent)
        {
            GameObject gameObj = new GameObject();
            gameObj.AddComponent<ArtActivitySaver> ();
            gameObj.transform.SetParent (parent, false);
            // Find looks objects up by this name, and GameObject.Find returns only active objects.
            gameObj.name = CONTAINER_NAME;

            ArtActivitySaver saver = gameObj.GetComponent<ArtActivitySaver> ();
            return saver;
        }

        public static ArtActivitySaver Find()
        {
            GameObject gameObj = GameObject.Find (CONTAINER_NAME);

            ArtActivitySaver saver = null;
            if (gameObj != null) {
                saver = gameObj.GetComponent<ArtActivitySaver> ();
            }

            return saver;
        }

        public void SaveArtActivityToTexture() {
            SetActivityIndicator (true);

            // The indicator switched on here is switched off in HandleOC when the
            // MergeAllLayersDownOC result arrives.
            Facade.instance.Run(new MergeAllLayersDownIC ());
        }

        public virtual float HandleOC(MergeAllLayersDownOC command) {
            // Convert to layer to Texture2d
            m_pic = command.mergedLayer.texture;

            SetActivityIndicator (false);

            Debug.Log ("Done merging layers!");

            return 0;
        }

        public void SaveArtActivityToServer(System.Action<CYDAVIKWebServicesResponse<UserArtSavedPayload>> onComplete = null) {
            // The file name is the milliseconds since the Unix epoch plus the extension; for
            // example, 1234567 ms gives "1234567.jpg" and the arguments value ["1234567.jpg"].
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            string timestamp = "" + (long)(System.DateTime.UtcNow.ToUniversalTime() - epochStart).TotalMilliseconds;
            string fileName = timestamp + m_formatImage;
            string userArt = "[\"" + fileName + "\"]";

            var argsDictionary = new System.Collections.Generic.Dictionary<string, string> ();
            argsDictionary ["arguments"] = userArt;

            // Without a caller callback, OnApiRequestComplete handles the response and forwards it
            // through ArtSaved.
            if (onComplete == null) {
                onComplete = OnApiRequestComplete;
            }

            WebClientBridge.Instance.SendRequest<CYDAVIKWebServicesResponse<UserArtSavedPayload>>(
                "save_user_art",
                "userart",
                fileName,
                m_pic.EncodeToJPG(),
                argsDictionary,
                onComplete
            );

            Debug.Log ("In saveArtActivityToServer");
        }

        public bool IsArtReady() {
            return (m_pic != null) ? true : false;
        }

        public Texture2D GetArt() {
            return m_pic;
        }

        private void OnApiRequestComplete (CYDAVIKWebServicesResponse<UserArtSavedPayload> payload)
        {
            // Both branches raise ArtSaved with the payload unchanged, so listeners may receive
            // null on the failure path. Failure also logs an error, and the indicator is cleared
            // in both cases.
            if (payload == null || !payload.m_success) {
                Debug.LogError ("SaveArtToServer Failed!");
                SetActivityIndicator (false);
                if (ArtSaved != null) {
                    ArtSaved (payload);
                }
                return;
            }

            if (ArtSaved != null) {
                ArtSaved (payload);
            }

            SetActivityIndicator (false);
        }

        private void SetActivityIndicator(bool isActive) {
            LoadingIndicatorHandler.instance.ShowProgressIndicator (isActive);
        }
    }
}
