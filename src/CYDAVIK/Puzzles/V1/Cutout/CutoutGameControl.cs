/*
 * Runs a cutout puzzle session. Start requests the activity payload from the web API,
 * DownloadBundles fetches its first bundle, and Initialize creates the board under the UI's puzzle
 * area and starts its asynchronous preparation. The board's callback OnInitialized then sets up
 * the level selector and the starting level and announces that gameplay has started. A level
 * change cancels the current activity result, starts a new one, and rebuilds pieces when the
 * response arrives. Pieces are created from the board's piece info, shifted by an optional offsets
 * asset, shuffled in the toolbox, and counted on placement until GameOver is raised.
 */
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using CYDAVIK.Puzzles.V1.Jigsaw;
using UnityEngine.EventSystems;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Puzzles.V1.Cutout {
    public class CutoutGameControl : GameController, ISynapseListener<PlayAgainSC> {
        /// <summary>
        /// This event hides the base class's GameOver. Handlers added through a GameController
        /// reference are not called when OnPiecePlaced raises this one.
        /// </summary>
        public new event GameEventHandler GameOver;

        private CYDAVIK.DalneTia.Activities.V1.StartCutoutActivityPayload<CutoutLevel> m_cutoutPayload;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. It refers to whichever controller woke most
        /// recently.
        /// </summary>
        private static CutoutGameControl m_instance;
        private string m_cidBundleKey;

        private EventSystem m_eventSystem;
        private CYDAVIK.UnityAudio.V1.SoundConfigParamObject m_introSound;
        private bool m_listenToIntroAudio;
        public static readonly string CUTOUT_UI_BUNDLE_KEY = "cutoutpuzzlesui";

        public CutoutBoard board { get { return m_board as CutoutBoard; } }

        public static CutoutGameControl instance {
            get {
                return m_instance;
            }
        }

        public static CutoutGameControl Create (Transform parent) {
            GameObject go = new GameObject (CONTAINER_NAME);
            CutoutGameControl gc = go.AddComponent<CutoutGameControl> ();
            go.transform.SetParent (parent);
            return gc;
        }

        public void HandleSC (PlayAgainSC command) {
            // Reloads the CutoutMain scene with the current navigation parameters. Because
            // OnLevelConfirm stores the chosen level in them, the replay starts on that level.
            UnityAudioPlayerController.instance.StopAllSounds (false);
            LoadSceneSC request = new LoadSceneSC ("CutoutMain", m_navigationParameters, false);
            request.m_doNotStack = true;
            Transmitter.instance.Send (request);
        }

        private void Awake () {
            m_instance = this;
            m_platform = PlatformHelper.PlatformName;
            Transmitter.instance.Send (new ChangeShellPanelSC (false));
        }

        private void Start () {
            m_apiHandler = new ActivityApiHandler ();
            // Start runs after Awake, so m_instance and m_platform are already set when the
            // activity request goes out.
            OnActivityStart (SceneLoader.instance.navigateParameters);
        }

        protected override void OnHintButtonClick () {

        }

        protected override void OnListenButtonClick () {
            if (m_listenToIntroAudio) {
                // While intro audio exists, the button replays it; otherwise it replays the
                // completion audio once that has loaded. Presses while the clip is still playing
                // are ignored, so plays never overlap.
                if (m_introSound == null || UnityAudioPlayerController.instance.IsPlaying (m_introSound.m_uniqueId)) {
                    return;
                }

                UnityAudioPlayerController.instance.StopAllSounds (AudioGroupType.ROLLOVER_AUDIO);

                UnityAudioPlayerController.instance.PlaySound (m_introSound);
            } else if (m_isCompletionAudioLoaded) {
                if (m_puzzleCompletedSound == null || UnityAudioPlayerController.instance.IsPlaying (m_puzzleCompletedSound.m_uniqueId)) {
                    return;
                }

                UnityAudioPlayerController.instance.StopAllSounds (AudioGroupType.ROLLOVER_AUDIO);

                UnityAudioPlayerController.instance.PlaySound (m_puzzleCompletedSound);
            }
        }

        #region Overrides for ActivityController

        protected override void OnActivityStart (System.Collections.Generic.Dictionary<string, string> args, System.Collections.Generic.Dictionary<string, string> analyticsDict = null) {
            m_navigationParameters = args;
            if (!args.ContainsKey ("pageDetail")) {
                // The dictionary is copied before pageDetail is added. m_navigationParameters
                // keeps the caller's dictionary unchanged, and only the API request gets the extra
                // key.
                args = new Dictionary<string, string> (args);
                args["pageDetail"] = "native member::native activities::native cutout puzzle";
            }
            m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>>> (args, OnStartActivityPayloadComplete);
        }

        public void OnStartActivityPayloadComplete (CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> response) {
            CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> payload = response;
            if (!payload.m_success) {
                OnErrorOccured ("Payload request failed. JSON string=" + JsonConvert.SerializeObject (payload));
                return;
            }

            // A successful payload is still logged in full, as a warning.
            Debug.LogWarning ("Payload JSON string=" + JsonConvert.SerializeObject (payload));

            m_cutoutPayload = payload.m_payload;

            DownloadBundles ();
        }

        protected override void OnActivityEnd () {
            base.OnActivityEnd ();

            m_listenToIntroAudio = false;
        }

        protected override void OnCompletionAudioEnd (string id) {
            // The activity is ended only after the completion audio finishes, using the result id
            // from the latest start response.
            m_apiHandler.EndActivity<CYDAVIKWebServicesResponse<EndPuzzleActivityPayload>> (m_gameResultId, m_navigationParameters, OnEndActivityRequestComplete);
        }

        private void DownloadBundles () {
            List<BundleLoadRequest> bundles = new List<BundleLoadRequest> ();
            // The same first key is later read by Initialize and by CutoutBoard.Initialize, so all
            // three refer to one bundle.
            var cid = m_cutoutPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToArray () [0];
            bundles.Add (new BundleLoadRequest (cid, CID_VARIANT));
            ActivityBundleLoader.Instance.LoadBundles (bundles, OnBundlesDownloaded);
        }

        private void OnBundlesDownloaded (ActivityBundleLoader.DownloadStatus status) {
            if (status != ActivityBundleLoader.DownloadStatus.SUCCESS) {
                OnErrorOccured ("Jigsaw Puzzles can't start. Bundles download status " + status.ToString ());
                return;
            }

            Initialize (m_cutoutPayload);
        }

        private void Initialize (StartCutoutActivityPayload<CutoutLevel> puzzlePayload) {
            m_gameResultId = puzzlePayload.m_game;
            m_cidBundleKey = puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList () [0];

            // Level 1 is only the base initialisation value. OnInitialized chooses the real
            // starting level.
            int startinglvl = 1;

            base.Initialize (startinglvl);
            InitializeAudio (puzzlePayload.m_engineInfo.m_contentInfo.m_genericPuzzleInfo.m_backgroundMusicPaths, puzzlePayload.m_engineInfo.m_contentInfo.m_puzzleCompletionAudioPath);

            var cutoutui = this.m_uiLayer.gameObject.GetComponent<PuzzleUiRoot> ();
            Transform playArea = cutoutui.puzzleArea;
            m_board = CutoutBoard.Create ();
            m_board.transform.SetParent (playArea, false);
            // The board prepares itself in a coroutine, so OnInitialized runs at least one frame
            // later. The intro audio below starts before the board is ready.
            board.Initialize (puzzlePayload, OnInitialized);
            InitializeIntroAudio (puzzlePayload);
        }

        // do all the things  that happen AFTER the board is setup (i.e after all textures and the puzzle info has been laoded/assigned to the pieces)
        private void OnInitialized () {
            // Handlers are added here, once per board initialisation, rather than at Awake.
            GameOver += OnGameOver;

            m_levelSelector = CutoutLevelSelector.Create ();
            m_levelSelector.OnLevelAccept += OnLevelConfirm;

            m_currentLevel = 1;
            // A "level" navigation parameter overrides level 1. int.Parse throws FormatException
            // if the value is not an integer.
            if (m_navigationParameters != null && m_navigationParameters.ContainsKey ("level")) {
                m_currentLevel = int.Parse (m_navigationParameters["level"]);
            }
            SetupLevel (m_currentLevel);

            Transmitter.instance.Send (new PuzzleGameplayStartedSc () {
                gameController = this,
                    board = m_board
            });

            LoadingIndicatorHandler.instance.ShowProgressIndicator (false);
        }

        protected override void SwitchLevel (int newLevel) {

            // The progress indicator shown here is hidden again at the end of CreatePieces.
            LoadingIndicatorHandler.instance.ShowProgressIndicator (true);
            OnLevelConfirm (newLevel);
        }

        public static CutoutGameControl Find () {
            GameObject go = GameObject.Find (CONTAINER_NAME);
            CutoutGameControl result = null;
            if (go != null) {
                result = go.GetComponent<CutoutGameControl> ();
            }
            return result;
        }

        #endregion

        #region Overiides for Jigsaw.GameController

        protected override void FindBoard () {
            m_board = CutoutBoard.Find ();
        }

        protected override void OnLevelConfirm (int level) {
            // Confirming the current level does nothing. Otherwise the toolbox is blocked, the old
            // activity result is cancelled, and the level is stored for OnCancelComplete, which
            // starts a new activity. OnApiRequestUpdateGameResultId then sets up that level.
            if (level != board.levelIndex) {
                base.OnLevelConfirm (level);
                m_toolBox.BlockToolboxFromInput ();
                m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>> (m_gameResultId, m_navigationParameters, OnCancelComplete);
                m_navigationParameters["level"] = level.ToString ();
            }
        }

        private void OnCancelComplete (CYDAVIKWebServicesResponse<Payload> payload) {
            m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>>> (m_navigationParameters, OnApiRequestUpdateGameResultId);
        }

        protected void OnApiRequestUpdateGameResultId (CYDAVIKWebServicesResponse<StartCutoutActivityPayload<CutoutLevel>> apiResponse) {
            // A null response, a failed request or a missing payload all stop the level change
            // with an error. Otherwise the new result id replaces the old one before the level is
            // set up.
            if (apiResponse == null || !apiResponse.m_success || apiResponse.m_payload == null) {
                OnErrorOccured ("Payload request failed. JSON string=" + JsonConvert.SerializeObject (apiResponse));
                return;
            }
            m_gameResultId = apiResponse.m_payload.m_game;
            SetupLevel (int.Parse (m_navigationParameters["level"]), true);
        }

        protected override void SetupLevel (int level, bool hideLevelselector = false) {
            // The base is always told not to hide the selector. Hiding happens here, after the
            // pieces exist.
            base.SetupLevel (level, false);
            board.positionRegistry = new CutoutBoard.PiecePositionRegistry ();
            CreatePieces ();
            if (hideLevelselector) {
                m_levelSelector.RequestHide ();
            }
        }

        private void CorrectPiecePositionByOffsets (List<PieceInfo> piecesInfo) {
            Dictionary<string, Vector2> offsets = null;
            // The optional "offsets" text asset is JSON mapping image file names without extension
            // to Vector2 shifts. Example: "pieces/star.png" with {x:2,y:-3} turns m_X 10 into 12
            // and m_Y 5 into 2. A piece missing from the map throws KeyNotFoundException.
            var str = ActivityBundleLoader.Instance.GetAsset<TextAsset> (m_cidBundleKey, "offsets");
            if (str != null) {
                offsets = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Vector2>> (str.text);
                if (offsets != null) {
                    for (int i = 0, len = piecesInfo.Count; i < len; i++) {
                        string name = Path.GetFileNameWithoutExtension (piecesInfo[i].m_imagePath);
                        Vector2 offset = offsets[name];
                        // The board's PieceInfo objects are changed in place, and CreatePieces
                        // runs this on every level setup.
                        piecesInfo[i].m_X += offset.x;
                        piecesInfo[i].m_Y += offset.y;
                    }
                }
            }
        }

        protected override void CreatePieces () {

            CorrectPiecePositionByOffsets (board.pieceInfo);

            // n gives each piece its index in pieceInfo order.
            int n = 0;
            foreach (var pieceInfo in board.pieceInfo) {
                CutoutPiece cutoutPiece = null;
                GameObject piece = new GameObject ("Piece_" + pieceInfo.m_pieceId);
                cutoutPiece = piece.AddComponent<CutoutPiece> ();
                // The handler is attached before Initialize, so it is in place however early the
                // piece raises PieceCreated.
                cutoutPiece.PieceCreated += OnPieceCreated;
                cutoutPiece.Initialize (board, pieceInfo, n++);
            }

            // randomizes order of items in toolbox
            DragItem[] dragItems = m_toolBox.GetContainer ().GetComponentsInChildren<DragItem> ();
            // The sibling indexes are drawn in random order without replacement, giving a
            // permutation. Example: [0,1,2] with draws 1, then 0, then the last gives [1,0,2]. The
            // loop stops one short, so the last drag item lands wherever the earlier moves leave
            // it.
            List<int> currentPositions = new List<int> ();
            foreach (DragItem d in dragItems) {
                currentPositions.Add (d.gameObject.transform.GetSiblingIndex ());
            }
            int r;
            List<int> newPositions = new List<int> ();
            while (currentPositions.Count > 0) {
                r = UnityEngine.Random.Range (0, currentPositions.Count);
                newPositions.Add (currentPositions[r]);
                currentPositions.RemoveAt (r);
            }
            currentPositions = newPositions;
            for (int i = 0; i < (dragItems.Length - 1); i++) {
                dragItems[i].transform.SetSiblingIndex (currentPositions[i]);
            }

            //fix scroll bar
            if (m_toolBox != null) {
                var scroll = m_toolBox.GetComponentInChildren<UnityEngine.UI.ScrollRect> ();

                if (scroll != null) {
                    // Layouts are forced before the scroll change so it applies to the new
                    // content, and again after so it shows at once. A value of 1 is the top of the
                    // list.
                    Canvas.ForceUpdateCanvases ();
                    scroll.verticalNormalizedPosition = 1.0f;
                    Canvas.ForceUpdateCanvases ();
                }
            }

            // This reopens the toolbox that OnLevelConfirm blocked and clears the indicator shown
            // by SwitchLevel.
            m_toolBox.UnblockToolboxFromInput ();
            LoadingIndicatorHandler.instance.ShowProgressIndicator (false);
            m_levelSelector.RequestHide ();
        }

        private void OnPieceCreated (CutoutPiece piece) {
            // Each created piece's preview joins the toolbox, and placement counting is attached
            // only after creation.
            m_toolBox.AddToContainer (piece.previewDragItem.transform);
            piece.PiecePlaced += OnPiecePlaced;
        }

        private void OnPiecePlaced (CutoutPiece piece) {
            m_piecesPlaced++;
            // Since the check is for equality, GameOver is raised once, when the count reaches the
            // board's piece total.
            if (m_piecesPlaced == board.numberPieces) {
                if (this.GameOver != null) {
                    this.GameOver ();
                }
            }
        }

        #endregion

        #region New Methods

        public void InitializeIntroAudio (StartCutoutActivityPayload<CutoutLevel> payload) {
            // Intro audio exists only when the payload carries a non-empty start-audio path. The
            // path doubles as the sound's unique id and is appended to contentUrl to form the clip
            // location.
            if (payload != null && payload.m_engineInfo != null && payload.m_engineInfo.m_contentInfo != null &&
                !string.IsNullOrEmpty (payload.m_engineInfo.m_contentInfo.m_activityStartAudioPath)) {
                var audioPath = payload.m_engineInfo.m_contentInfo.m_activityStartAudioPath;

                m_introSound = new SoundConfigParamObject ();
                m_introSound.m_tag = GameController.SOUND_TAG;
                m_introSound.m_uniqueId = audioPath;
                m_introSound.m_pathToClip = GameController.contentUrl + audioPath;
                m_introSound.m_groupType = AudioGroupType.CONTENT_AUDIO;

                UnityAudioPlayerController.instance.PlaySound (m_introSound);

                m_listenToIntroAudio = true;
            } else {
                m_listenToIntroAudio = false;
            }

            var puzzleUI = this.m_uiLayer.gameObject.GetComponent<PuzzleUiRoot> ();
            if (puzzleUI.listenButton != null) {
                // The listen button is shown only when intro audio exists.
                puzzleUI.listenButton.gameObject.SetActive (m_listenToIntroAudio);
            }
        }

        public override void OnDestroy () {
            base.OnDestroy ();
            // Clearing the static reference stops instance from returning a destroyed controller.
            m_instance = null;
        }

        #endregion
    }
}
