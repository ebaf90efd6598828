/*
 * Runs one jigsaw puzzle activity from start request to completion. Start passes the scene's
 * navigation parameters to OnActivityStart, which asks the web API to start either a catalog
 * puzzle or one built from a user-art image URL. For a catalog puzzle the first listed asset
 * bundle is loaded, and the puzzle texture comes from that bundle; for user art it is downloaded.
 * OnBoardInitialized then builds level 1: an edge layout is generated, each cell gets a piece, and
 * piece masks are written into one shared texture. A level change cancels the current game on the
 * server, rebuilds the board when the cancel returns and starts a new game whose id replaces
 * m_gameResultId. Placed pieces are counted until GameOver fires, and the end of the completion
 * audio reports the end of the activity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Puzzles.V1.DataTypes;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.UI;
using DG.Tweening;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using CYDAVIK.DalneTia.Activities.V1;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    public class JigsawGameControl : GameController, ISynapseListener<PlayAgainSC>
    {
		public static readonly string JIGSAW_UI_BUNDLE_KEY = "jigsawpuzzlesui";
		/// <summary>
		/// Alpha the board image fades to while a hint shows. OnHintButtonClick only starts a hint
		/// when the current alpha is 0.
		/// </summary>
		public static readonly float BOARD_HINT_ALPHA = .1f;

		// User Art
		protected const string USER_ART_PATH_KEY = "imgurl";
		/// <summary>
		/// When this key is absent, OnActivityStart uses difficulty "1".
		/// </summary>
		private const string USER_ART_DIFFICULTY_KEY = "userArtDifficulty";


		/// <summary>
		/// Created from the "JigsawCutMask" resource in InitializeHelperObjects. CreatePieces reads
		/// it through the static instance, not through this object.
		/// </summary>
		private JigsawCutMaskRenderer m_cutMaskRenderer;
		/// <summary>
		/// Built the same way as the cut mask renderer, but from the "JigsawCurves" resource.
		/// </summary>
		private JigsawCutMaskRenderer m_curveRenderer;
		/// <summary>
		/// Chooses the path at each branch point: which bundles load, where the texture comes from,
		/// how the activity is built and how a level change restarts it.
		/// </summary>
		private bool m_fromUserArt;

		/// <summary>
		/// OnBoardInitialized subscribes OnGameOver. OnPiecePlaced raises the event once every cell
		/// of the board holds a placed piece.
		/// </summary>
		public event GameEventHandler GameOver;

		/// <summary>
		/// An 'as' cast, so this is null while m_board is unset or holds some other board type.
		/// </summary>
		public JigsawBoard board
		{
			get
			{
				return m_board as JigsawBoard;
			}
		}

        public JigsawCutMaskRenderer cutMaskRenderer
        {
            get
            {
                return m_cutMaskRenderer;
            }
        }

        public JigsawCutMaskRenderer curveRenderer
        {
            get
            {
                return m_curveRenderer;
            }
        }

        public bool fromUserArt
        {
            get
            {
                return m_fromUserArt;
            }
        }

        private static JigsawGameControl m_instance;
        /// <summary>
        /// Awake fills the cached field. If the field is empty, the getter falls back to finding
        /// the object named CONTAINER_NAME and caches its component.
        /// </summary>
        public static new JigsawGameControl instance
		{
			get
			{
				if(m_instance == null)
				{
					var go = GameObject.Find(CONTAINER_NAME);
					if(go != null)
					{
						m_instance = go.GetComponent<JigsawGameControl>();
					}
				}

				return m_instance;
			}
		}
	
        /// <summary>
        /// The object is named CONTAINER_NAME so the instance lookup can find it. The new object is
        /// active, so AddComponent runs Awake, which registers the static instance before the
        /// object is parented.
        /// </summary>
        public static JigsawGameControl Create(Transform parent)
        {
			var go = new GameObject(CONTAINER_NAME);

			var gc = go.AddComponent<JigsawGameControl>();

            go.transform.SetParent(parent);

			return gc;
        }

        /// <summary>
        /// Play again reloads the "JigsawMain" scene with the current navigation parameters. Those
        /// parameters can carry the user-art path and a "level" value written by earlier level
        /// changes.
        /// </summary>
        public void HandleSC(PlayAgainSC command)
        {
            UnityAudioPlayerController.instance.StopAllSounds();
			LoadSceneSC loadSceneSC = new LoadSceneSC("JigsawMain", m_navigationParameters);
			loadSceneSC.m_doNotStack = true;
			Transmitter.instance.Send<LoadSceneSC>(loadSceneSC);
        }

        /// <summary>
        /// Set only when a start response succeeds. DownloadBundles reads its bundle key, and
        /// Initialize builds the board from it.
        /// </summary>
        private StartPuzzleActivityPayload<JigsawLevel> m_jigsawPayload;

        private void Awake() 
        {
            m_instance = this;
            m_platform = PlatformHelper.PlatformName;

            Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
        }

        protected void Start() 
        {
            // Both branches of OnActivityStart call the handler, so it has to exist before that
            // call.
            m_apiHandler = new ActivityApiHandler();
            OnActivityStart(SceneLoader.instance.navigateParameters, null);
        }

        protected override void OnActivityStart(Dictionary<string, string> args, Dictionary<string, string> analyticsDict = null)
        {
            // OnBoardInitialized hides this indicator again once the board is built.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            m_navigationParameters = args;
            // Only the presence of the key counts here, so an empty value still selects user-art
            // mode.
            m_fromUserArt = args.ContainsKey(USER_ART_PATH_KEY);

            if (m_fromUserArt)
            {
                string userartImageUrl = !args.ContainsKey(USER_ART_PATH_KEY) ? string.Empty : args[USER_ART_PATH_KEY];

                // Everything up to and including "userart" (7 characters) is dropped. For example,
                // "x/userart/a.png" becomes "/a.png", and LoadUserArtTexture later prepends a root
                // URL to it.
                if (userartImageUrl.Contains("userart"))
                {
                    userartImageUrl = userartImageUrl.Substring(userartImageUrl.IndexOf("userart") + 7);
                    Debug.Log("Trimming userart from url: " + userartImageUrl);
                }
                
                string difficulty = !args.ContainsKey(USER_ART_DIFFICULTY_KEY) ? "1" : args[USER_ART_DIFFICULTY_KEY];
                // m_navigationParameters is the same dictionary as args here, so MakeFromUserArt
                // writes the trimmed URL and level into the caller's dictionary.
                MakeFromUserArt(userartImageUrl, difficulty, OnStartActivityPayloadComplete);
            }
            else
            {
                if (!args.ContainsKey("pageDetail"))
                {
                    // The copy keeps the caller's dictionary unchanged. m_navigationParameters
                    // still points to the original, so "pageDetail" goes only with this first
                    // start request and not with later restarts.
                    args = new Dictionary<string, string>(args);
                    args["pageDetail"] = "native member::native activities::native jigsaw puzzle";
                }

                m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>>(args, OnStartActivityPayloadComplete);
            }
        }
        
        /// <summary>
        /// Start callback shared by both start paths in OnActivityStart.
        /// </summary>
        public void OnStartActivityPayloadComplete(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> response)
        {
            var priceReductionResponse = response;
            OnJigsawPayloadRequestComplete(priceReductionResponse);
        }

        private void OnJigsawPayloadRequestComplete(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> apiResponse)
		{
			// On failure, the whole response is serialized for the error handler and no board is
			// built.
			if (!apiResponse.m_success)
			{
				OnErrorOccured(JsonConvert.SerializeObject(apiResponse));
				return;
			}

			m_jigsawPayload = apiResponse.m_payload;

            DownloadBundles();
        }

        /// <summary>
        /// Requires at least one bundle entry in catalog mode; otherwise indexing the key array
        /// throws. In user-art mode the request list is empty but is still handed to the loader,
        /// and Initialize is only reached through OnBundlesDownloaded.
        /// </summary>
        private void DownloadBundles()
        {
            List<BundleLoadRequest> loadRequests = new List<BundleLoadRequest>();

            string checkBundleKey = String.Empty;
            if (!m_fromUserArt)
            {
                // CreateActivityFromPayload also takes the first key by enumerating the same
                // dictionary, so both pick the same bundle.
                checkBundleKey = m_jigsawPayload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToArray()[0];
                loadRequests.Add(new BundleLoadRequest(checkBundleKey, GameController.CID_VARIANT, false));
            }

            ActivityBundleLoader.Instance.LoadBundles(loadRequests, OnBundlesDownloaded);
        }

		private void OnBundlesDownloaded(ActivityBundleLoader.DownloadStatus status)
		{
            // Any status other than SUCCESS ends start-up with an error.
            if (status != ActivityBundleLoader.DownloadStatus.SUCCESS)
            {
                OnErrorOccured("Jigsaw Puzzles can't start. Bundles download status " + status.ToString());
            }
            else
            {
                Initialize(m_jigsawPayload);
            }
        }

        /// <summary>
        /// Also called from OnCancelComplete with a different callback. In that case the stored
        /// path is already trimmed and the level is the newly requested one.
        /// </summary>
        public void MakeFromUserArt(string imageURL, string difficultyLevel, Action<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>> callback)
        {
            Debug.Log("MakeFromUserArt imageURL=" + imageURL);
              
            m_fromUserArt = true;
            m_navigationParameters[USER_ART_PATH_KEY] = imageURL;
            m_navigationParameters["level"] = difficultyLevel;
            m_apiHandler.StartJigsawFromUserArt(m_navigationParameters, callback);
        }

		protected override void OnCompletionAudioEnd(string id) 
        {
            // After a level change, m_gameResultId holds the id from the restarted game, not the
            // first one.
            m_apiHandler.EndActivity<CYDAVIKWebServicesResponse<EndPuzzleActivityPayload>>(m_gameResultId, m_navigationParameters, OnEndActivityRequestComplete);
        }

		/// <summary>
		/// A null payload is only logged, and nothing further is built.
		/// </summary>
		private void Initialize(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload)
		{
            if (puzzlePayload != null)
            {
                m_gameResultId = puzzlePayload.m_game;
                int pieceCount = 1;
                base.Initialize(pieceCount);

                InitializeHelperObjects();
                
                InitializeAudio(puzzlePayload.m_engineInfo.m_contentInfo.m_genericPuzzleInfo.m_backgroundMusicPaths, puzzlePayload.m_engineInfo.m_contentInfo.m_puzzleCompletionAudioPath);

                // The board is parented with worldPositionStays false, so it takes its local
                // layout from the puzzle area rather than keeping its world position.
                var puzzleUiRoot = m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
                var board = puzzleUiRoot.puzzleArea;

                m_board = JigsawBoard.Create();
                m_board.transform.SetParent(board, false);

                // Runs as a coroutine because user-art mode has to wait for a texture download.
                StartCoroutine(InitializeBoard(puzzlePayload, OnBoardInitialized));
            }
            else
            {
                Debug.LogError("Empty Puzzle payload");
            }
		}

        private IEnumerator InitializeBoard(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload, Action onComplete)
        {
            // The first yield moves the rest of the work to the next frame, so Initialize returns
            // before the activity is built.
            yield return null;

            var activity = CreateActivityFromPayload(puzzlePayload);

            Texture2D puzzleTexture = null;

            if (fromUserArt)
            {
                var puzzleTextureRef = new Ref<Texture2D>();
                yield return StartCoroutine(LoadUserArtTexture(activity.m_backgroundImagePath, puzzleTextureRef));
                puzzleTexture = puzzleTextureRef.reference;
                // LoadUserArtTexture has already reported the error. The coroutine stops without
                // calling onComplete, so the board is never initialized.
                if (puzzleTexture == null)
                {
                    yield break;
                }
            }
            else
            {
                // Looked up by the activity's cid in the bundle loaded by DownloadBundles.
                puzzleTexture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(activity.cid, activity.m_backgroundImagePath);
            }

            board.Initialize(activity, puzzleTexture);

            onComplete();
        }

        JigsawActivity CreateActivityFromPayload(StartPuzzleActivityPayload<JigsawLevel> payload)
        {
            JigsawActivity activity = null;

            var bundleKey = string.Empty;

            if (fromUserArt)
            {
                // User-art activities get an empty bundle key.
                activity = new JigsawActivity(payload, bundleKey, false);
            }
            else
            {
                Dictionary<string, UnityBundleInfoV2>.Enumerator enumerator = payload.m_engineInfo.m_unityBundleInfo.m_bundleInfo.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    bundleKey = enumerator.Current.Key;
                }

                activity = new JigsawActivity(payload, bundleKey, true);
            }

            return activity;
        }

        /// <summary>
        /// Paths beginning with "/av/" are resolved against the CDN root, and all others against
        /// the user-art root. The texture comes back through textureRef because an iterator method
        /// cannot take ref or out parameters. On error it stays null.
        /// </summary>
        IEnumerator LoadUserArtTexture(string imagePath, Ref<Texture2D> textureRef)
        {
            var userArtRoot = imagePath.StartsWith("/av/") ?
                WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) :
                 WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.UserartRootUrl);

            var fullPath = userArtRoot + imagePath;

            var www = new WWW(fullPath);

            // The coroutine resumes only when the request has finished, whether it succeeded or
            // failed.
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                OnErrorOccured(string.Format("www error: {0}", www.error));
                www.Dispose();
                yield break;
            }

            textureRef.reference = www.texture;
            www.Dispose();
        }

        private void OnBoardInitialized()
        {
            // The level selector and level 1 are set up only after the board holds an activity,
            // since the level count comes from it.
            m_levels = board.activity.numberOfLevels;
			m_levelSelector = JigsawLevelSelector.Create();
			m_levelSelector.OnLevelAccept += OnLevelConfirm;

			m_currentLevel = 1;

			Vector2Int geometry = board.GetBoardColsRowsByLevel (m_currentLevel);
			EdgesConfiguration [,] edgesConfig = JigsawBoard.GenerateEdgesConfiguration (geometry);
		
			// Level data is stored on the board before SetupLevel, whose CreatePieces reads
			// board.edges, boardX and boardY.
			board.SetLevelData(m_currentLevel, edgesConfig);

            board.backgroundImage.transform.SetAsFirstSibling();
            board.backgroundImage.SetActive(true);

            SetupLevel(m_currentLevel);

            // Subscribed once per board initialization. OnPiecePlaced raises the event only when
            // it has subscribers.
            GameOver += OnGameOver;   

            Transmitter.instance.Send<PuzzleGameplayStartedSc>(new PuzzleGameplayStartedSc()
            {
                gameController = this,
                board = this.board
            });

			// Matches the indicator shown in OnActivityStart.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		/// <summary>
		/// Regenerates the edge layout for the new level, then hands over to OnLevelConfirm. The
		/// board itself is rebuilt only once the server cancel completes.
		/// </summary>
		protected override void SwitchLevel(int newLevel)
		{
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            base.SwitchLevel(newLevel);

			Vector2Int geometry = board.GetBoardColsRowsByLevel (newLevel);
			EdgesConfiguration [,] edgesConfig = JigsawBoard.GenerateEdgesConfiguration (geometry);

			board.SetLevelData(newLevel, edgesConfig);
            OnLevelConfirm(newLevel);
		}

        override protected void FindBoard()
        {
            m_board = JigsawBoard.Find();
        }

        protected override void OnLevelConfirm(int level)
        {
            // Cancels the current game result on the server. OnCancelComplete then starts a new
            // game and rebuilds the board.
            base.OnLevelConfirm(level);

            m_apiHandler.CancelActivity<CYDAVIKWebServicesResponse<Payload>>(m_gameResultId, m_navigationParameters, OnCancelComplete);

            // OnCancelComplete reads the level back from this key, so it must be stored here.
            m_navigationParameters["level"] = level.ToString();
        }

        /// <summary>
        /// The cancel response is not checked; the restart happens either way. int.Parse throws if
        /// the stored level is not a number.
        /// </summary>
        private void OnCancelComplete(CYDAVIKWebServicesResponse<Payload> payload)
        {
            int requestedLevel = int.Parse(m_navigationParameters["level"]);

            if (m_fromUserArt)
            {
                MakeFromUserArt(m_navigationParameters[USER_ART_PATH_KEY], requestedLevel.ToString(), OnApiRequestUpdateGameResultId);
            }
            else
            {
                m_apiHandler.StartActivity<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>>(m_navigationParameters, OnApiRequestUpdateGameResultId);
            }

            // The board is rebuilt right away, without waiting for the new start response. That
            // response only swaps the game result id.
            SetupLevel(requestedLevel, true);
        }

        override protected void SetupLevel(int level, bool hideLevelselector = false)
        {
            // Resets the count OnPiecePlaced compares against the board size.
            m_piecesPlaced = 0;

            m_toolBox.headerButton.SetText(level.ToString());

            if(board == null)
            {
                FindBoard();
            }

            board.ClearPieces();

            Texture2D texture = board.boardTexture;
            JigsawLevel jigLevel = board.activity.GetLevel<JigsawLevel>(level);
            Color[] pixels;

            // Both branches copy the same board texture pixels into the sprite texture. SetPixels
            // needs the sprite texture to have the same pixel count.
            if(jigLevel.m_hasShapeOverlay)
            {
                board.image.sprite.texture.SetPixels(texture.GetPixels());
                board.image.sprite.texture.Apply();
            }
            else
            {
                pixels = board.boardTexture.GetPixels();

                board.image.sprite.texture.SetPixels(pixels);
                board.image.sprite.texture.Apply();
            }

            CreatePieces();

            // A hint still pending from the previous level is stopped, so it cannot fade the board
            // back later. The hint button is re-enabled here because the stopped coroutine would
            // have done that.
            if (m_restoreBoardVisibility != null)
            {
                StopCoroutine(m_restoreBoardVisibility);

                if (m_boardVisibilityTweener != null)
                {
                    m_boardVisibilityTweener.Kill();
                    m_boardVisibilityTweener = null;
                }

                m_toolBox.hintButton.interactable = true;
                m_restoreBoardVisibility = null;
            }

            Color imageColor = board.image.color;
            // Opacity is inverted into alpha. For example, a level opacity of 0.3 gives an image
            // alpha of 0.7.
            imageColor.a = 1.0f - jigLevel.m_backgroundOpacity;
            board.image.color = imageColor;

            if (board.activity.GetLevel<JigsawLevel>(level).m_hasHintButton)
            {
                m_toolBox.ActivateHintButt(m_toolBox.hintButton);
            }
            else
            {
                m_toolBox.DeactivateHintButt(m_toolBox.hintButton);
            }

            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // Only the level-change path passes true, so the selector closes after a switch.
            if (hideLevelselector)
                m_levelSelector.RequestHide();
        }

        /// <summary>
        /// Later cancel and end requests use the new id. On failure the error is reported and the
        /// old id is kept.
        /// </summary>
        protected void OnApiRequestUpdateGameResultId(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> apiResponse)
        {
            if (!apiResponse.m_success)
            {
                OnErrorOccured(JsonConvert.SerializeObject(apiResponse));
                return;
            }

            m_gameResultId= apiResponse.m_payload.m_game;
        }

        /// <summary>
        /// Renders one mask per edge direction at piece size and stamps each piece's mask into a
        /// shared texture the size of the board. It then links neighbouring pieces and shuffles the
        /// toolbox items. Piece size uses integer division: a 1000x800 texture on 4x3 gives
        /// 250x266, leaving the top 2 rows of pixels uncovered.
        /// </summary>
        protected override void CreatePieces()
		{
			Texture2D tex = new Texture2D(board.boardTexture.width, board.boardTexture.height, TextureFormat.ARGB32, false);
			tex.filterMode = FilterMode.Point;

			// The shared texture starts cleared, so cells without stamped masks stay empty.
			Blitter.Blit(Blitter.ClearTexture, tex);
			
			Vector2Int pieceSize = new Vector2Int(board.boardTexture.width / board.boardX, board.boardTexture.height / board.boardY);

            EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition> cutRenderMasks = new EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition>();

            foreach (var edge in cutRenderMasks.AllEdges)
            {
                cutRenderMasks[edge] = instance.cutMaskRenderer.RenderToTexture(pieceSize, edge);
                var renderMask = cutRenderMasks[edge];
                
                // The saved copy is taken before the blur changes the mask in place.
                var tmpTexture = RenderTexture.GetTemporary(renderMask.texture.width, cutRenderMasks[edge].texture.height, 0, cutRenderMasks[edge].texture.format);

                // blur uses previous pixels, so we need to copy the original result to a temporary texture so we don't blur out previous pieces
                {
                    JigsawCutMaskRenderer.TextureDefinition cutRenderMaskValue = cutRenderMasks[edge];
                    Graphics.Blit(cutRenderMaskValue.texture, tmpTexture);
                }

                {
                    JigsawCutMaskRenderer.TextureDefinition cutRenderMaskValue = cutRenderMasks[edge];
                    Blitter.Blur(cutRenderMaskValue.texture, 0, 0.25f, 1, Blitter.BlurType.SgxGauss);
                }


                // Adds the unblurred copy back onto the blurred mask with one-one blending, so the
                // result is the sum of both.
                Graphics.Blit(tmpTexture, cutRenderMasks[edge].texture, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));

                RenderTexture.ReleaseTemporary(tmpTexture);
            }

            // board.edges is indexed [row, col].
            int rows = board.edges.GetLength(0);
            int cols = board.edges.GetLength(1);

            for (int row = 0; row < rows; row++) 
			{
				for (int col = 0; col < cols; col++) 
				{
					JigsawPiece piece = null;

					GameObject pieceGo = new GameObject( string.Format ("Piece R{0} C{1}", row, col));

                    piece = pieceGo.AddComponent<JigsawPiece>();
					piece.PieceCreated += OnPieceCreated;

                    var pieceDimensions = new PieceSize(pieceSize);
                    var edgesConfiguration = board.edges[row, col];
                    // Texture origin is bottom-left, so row 0 goes at the top. With 3 rows of
                    // height 266, row 0 lands at y=532 and row 2 at y=0.
                    var position = new Vector2Int(col * pieceSize.x, (rows - 1 - row) * pieceSize.y);

                    // create a temporary texture for this piece, containing its visual contents and mask, for use in the overlay image when completed 
                    const RenderTextureFormat format = RenderTextureFormat.ARGB32;
                    var temp = RenderTexture.GetTemporary(pieceSize.x, pieceSize.y, 0, format);
                    Graphics.Blit(Blitter.ClearTexture, temp);

                    foreach (var edge in cutRenderMasks.AllEdges)
                    {
                        // Cut-out edges only widen the piece's extents by the drawn mask size.
                        // Cut-in masks are added into this piece's temporary texture, and any
                        // other edge type does neither.
                        if (edgesConfiguration[edge] == EdgeTypeEnum.CutOut)
                        {
                            pieceDimensions.extents[edge] = cutRenderMasks[edge].drawnSize;
                        }
                        if (edgesConfiguration[edge] == EdgeTypeEnum.CutIn)
                        {
                            var renderMask = cutRenderMasks[edge];
                            Graphics.Blit(renderMask.texture, temp, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));
                        }
                    }
                    
                    // ReadPixels reads from the active RenderTexture into this piece's cell of
                    // tex. Every piece receives the same tex object, which keeps being written as
                    // later cells are processed.
                    RenderTexture.active = temp;
                    tex.ReadPixels(new Rect(0, 0, temp.width, temp.height), position.x, position.y);
                    tex.Apply();                    
                    RenderTexture.active = null;
                    RenderTexture.ReleaseTemporary(temp);

                    piece.Initialize(board, edgesConfiguration, new Vector2Int(col, row), pieceDimensions, tex, position);
				}		
			}
			// We can destroy the cut render masks now
            foreach (var edge in cutRenderMasks.AllEdges)
            {
                // Only the mask textures are destroyed, after the last piece has used them.
                UnityEngine.Object.Destroy(cutRenderMasks[edge].texture);
            }

            // Set up neighbors
            for (int pieceIndex = 0; pieceIndex < board.pieces.Count; pieceIndex++)
            {
                // Neighbour lookup assumes pieces are listed row by row, boardX per row. Index
                // minus or plus boardX is the adjacent row.
                int currentRow = pieceIndex / board.boardX;
                // Piece south
                if(pieceIndex - board.boardX >= 0)
                {
                    board.pieces[pieceIndex].SetNeighbor(board.pieces[pieceIndex - board.boardX]);
                }
                // Piece east    
                if(pieceIndex < board.pieces.Count-1 && (pieceIndex + 1) / board.boardX == currentRow)
                {
                    board.pieces[pieceIndex].SetNeighbor(board.pieces[pieceIndex + 1]);
                }
                // Piece north
                if(pieceIndex + board.boardX <= board.pieces.Count - 1)
                {
                    board.pieces[pieceIndex].SetNeighbor(board.pieces[pieceIndex + board.boardX]);
                }
                // Piece west
                if(pieceIndex > 0 && (pieceIndex - 1) / board.boardX == currentRow)
                {
                    board.pieces[pieceIndex].SetNeighbor(board.pieces[pieceIndex - 1]);
                }
            }

            // Every drag item is given a minimum size of 130 by 130, and its sibling index is
            // recorded.
            DragItem[] dragitems = m_toolBox.GetContainer().gameObject.GetComponentsInChildren<DragItem>();
            List<int> siblings = new List<int>();

            foreach(DragItem di in dragitems)
            {
                LayoutElement le = di.gameObject.GetComponent<LayoutElement>();
                le.minHeight = 130f;
                le.minWidth = 130f;
                siblings.Add(di.gameObject.transform.GetSiblingIndex());
            }

            int random = 0;
            List<int> newsiblingsArr = new List<int>();

            // Draws indices at random without replacement, giving a random permutation. For
            // example, [0,1,2] may become [2,0,1], and the items are then re-ordered to it.
            while(siblings.Count > 0)
            {
                random = UnityEngine.Random.Range(0, siblings.Count);
                newsiblingsArr.Add(siblings[random]);
                siblings.RemoveAt(random);
            }

            siblings = newsiblingsArr;

            for(int i = 0; i < dragitems.Length; i++)
            {
                dragitems[i].transform.SetSiblingIndex(siblings[i]);
            }

            if(m_toolBox != null)
            {
                ScrollRect scrollRect = m_toolBox.GetComponentInChildren<ScrollRect>();

                if(scrollRect != null)
                {
                    // The canvases are rebuilt around the scroll change, so the top position
                    // applies to the re-ordered layout.
                    Canvas.ForceUpdateCanvases();
                    scrollRect.verticalNormalizedPosition = 1.0f;
                    Canvas.ForceUpdateCanvases();
                }
            }
		}

        /// <summary>
        /// Starts only when the board image is fully transparent, so the saved alpha is 0. The
        /// image fades to BOARD_HINT_ALPHA over 0.5 s, the button is disabled, and a restore to
        /// alpha 0 is scheduled after the level's hint duration.
        /// </summary>
        protected override void OnHintButtonClick()
        {
            float alpha = m_board.boardImage.color.a;

            // don't do anything if a sequence has already started
            if (alpha > 0)
            {
                return;
            }

            Color imageColor = m_board.boardImage.color;
            imageColor.a = BOARD_HINT_ALPHA;
            m_boardVisibilityTweener = m_board.boardImage.DOColor(imageColor, 0.5f);
            m_toolBox.hintButton.interactable = false;

            var level = board.activity.GetLevel<JigsawLevel>(m_board.levelIndex);
            var hintTime = level.m_hintDuration;

            m_restoreBoardVisibility = RestoreBoardVisibility(alpha, hintTime);
            StartCoroutine(m_restoreBoardVisibility);
        }

        /// <summary>
        /// Does nothing without a completion sound or while it is already playing. It plays only
        /// once the completion audio has loaded, after stopping rollover sounds.
        /// </summary>
        protected override void OnListenButtonClick()
        {
            if ((m_puzzleCompletedSound == null) || UnityAudioPlayerController.instance.IsPlaying(m_puzzleCompletedSound.m_uniqueId))
            {
                return;
            }
            // Stop any sounds that are sill playing
            if (m_isCompletionAudioLoaded)
            {
                UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);
                UnityAudioPlayerController.instance.PlaySound(m_puzzleCompletedSound);
            }
        }

        /// <summary>
        /// Clearing the stored coroutine at the end tells SetupLevel that no restore is pending.
        /// </summary>
        private IEnumerator RestoreBoardVisibility(float alpha, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            m_toolBox.hintButton.interactable = true;
            Color imageColor = m_board.boardImage.color;
            imageColor.a = alpha;
            m_boardVisibilityTweener = m_board.boardImage.DOColor(imageColor, 0.5f);
            m_restoreBoardVisibility = null;
        }

        void OnPieceCreated(JigsawPiece piece)
        {
            // Each new piece's preview goes into the toolbox, and the piece is then watched for
            // placement.
            m_toolBox.AddToContainer(piece.previewDragItem.transform);
			piece.PiecePlaced += OnPiecePlaced;
        }

		void OnPiecePlaced(JigsawPiece piece)
		{
			m_piecesPlaced++;
			// Fires once the count reaches boardX*boardY, e.g. 12 on a 4x3 board. SetupLevel
			// resets the count for each level.
			if(m_piecesPlaced == (board.boardX * board.boardY) && GameOver != null)
			{
				GameOver();
			}
        }

        private IEnumerator m_restoreBoardVisibility;
        private Tweener m_boardVisibilityTweener;

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Clearing the static lets the instance getter search the scene again.
            m_instance = null;
        }

        void InitializeHelperObjects()
        {
            // Both helper renderers are created as children of this object, from resources, with
            // their shaders re-resolved.
            GameObject go = GameObject.Instantiate(Resources.Load("JigsawCutMask")) as GameObject;
            go.transform.parent = transform;
            FixShaders(go);
            m_cutMaskRenderer = go.GetComponent<JigsawCutMaskRenderer>();

            go = GameObject.Instantiate(Resources.Load("JigsawCurves")) as GameObject;
            go.transform.parent = transform;
            FixShaders(go);
            m_curveRenderer = go.GetComponent<JigsawCutMaskRenderer>();
        }

        /// <summary>
        /// Replaces each material's shader with the shader found under the same name, for every
        /// child that has a Renderer. Reading Renderer.materials gives that renderer its own
        /// material instances.
        /// </summary>
        void FixShaders(GameObject go)
        {
            var allRenderers = go.GetComponentsInChildren<Transform>();
            for (int i=0; i<allRenderers.Length; i++)
            {
                var renderer = allRenderers[i];
                if (renderer.gameObject.GetComponent<Renderer>() != null)
                    foreach (var material in renderer.gameObject.GetComponent<Renderer>().materials)
                    {
                        material.shader = Shader.Find(material.shader.name);
                    }
            }
        }

        /// <summary>
        /// Holds a coroutine's result, since iterator methods cannot return values through
        /// parameters.
        /// </summary>
        class Ref<T>
        {
            public T reference;
        }
    }
}
