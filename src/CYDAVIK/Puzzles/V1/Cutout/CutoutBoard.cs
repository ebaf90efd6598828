/*
 * Builds and lays out the picture board for a cutout puzzle. Create makes a GameObject with an
 * Image. Initialize stores the payload's piece info and starts the PrepareBoard coroutine, which
 * loads the background and piece textures from the first asset bundle, instantiates a background
 * prefab chosen by device type, and then invokes the caller's callback. SetLevel and DoAlign
 * depend on that preparation having finished, because they read the piece info, the puzzle texture
 * and the background object. PiecePositionRegistry holds per-piece lists of positions that callers
 * register and later pop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1.Cutout {
    public class CutoutBoard : Board {
        /// <summary>
        /// CutoutGameControl.SetupLevel replaces this registry with an empty one for every level,
        /// so positions never carry over between levels.
        /// </summary>
        public CutoutBoard.PiecePositionRegistry positionRegistry = new CutoutBoard.PiecePositionRegistry ();

        private int m_numberPieces;
        public int numberPieces {
            get {
                return this.m_numberPieces;
            }
        }

        public CutoutActivity activity { get { return this.m_activity as CutoutActivity; } }

        /// <summary>
        /// Builds a new list on every access by casting each stored piece. Cast throws
        /// InvalidCastException if any stored piece is not a CutoutPiece.
        /// </summary>
        public List<CutoutPiece> pieces { get { return this.m_pieces.Cast<CutoutPiece> ().ToList (); } }

        private Texture2D m_puzzleTexture;
        private List<Texture2D> m_pieceTextures = new List<Texture2D> ();
        public List<Texture2D> pieceTextures { get { return this.m_pieceTextures; } }

        private System.Action m_onInitialized;

        private List<PieceInfo> m_pieceInfo;
        public List<PieceInfo> pieceInfo { get { return this.m_pieceInfo; } }
        private List<Vector2> m_pieceLocations = new List<Vector2> ();
        // hold this until you place in then unity assets
        public List<Vector2> pieceLocations { get { return this.m_pieceLocations; } }

        protected override void Awake () {
            base.Awake ();
            // Only a placeholder: Initialize sets the real count from the payload's piece info.
            m_numberPieces = 0;

        }

        private void OnDestroy () {
            // The board image's sprite is an asset that is not destroyed with the GameObject, so
            // it is destroyed explicitly here.
            if (this.m_boardImage && this.m_boardImage.sprite) {
                GameObject.Destroy (this.m_boardImage.sprite);
            }
        }

        public override void SetLevel (int levelToSet) {
            m_levelIndex = levelToSet;
            m_level = activity.GetLevel<CutoutLevel> (levelToSet);
            CutoutLevel lvl = m_level as CutoutLevel;
            // m_pieceInfo is null until Initialize runs, so calling SetLevel before Initialize
            // throws NullReferenceException here.
            m_numberPieces = m_pieceInfo.Count;
            m_clickToPlace = lvl.m_clickToSnap;

            // The radius is fixed at 1 whatever level is chosen.
            this.m_radius = 1f;
        }

        //Factory methods
        public static CutoutBoard Find () {
            // Returns null when no object has CONTAINER_NAME or when the object lacks a
            // CutoutBoard component.
            GameObject go = GameObject.Find (CONTAINER_NAME);
            CutoutBoard result = null;
            if (go != null) {
                result = go.GetComponent<CutoutBoard> ();
            }
            return result;
        }

        public static CutoutBoard Create () {
            GameObject go = new GameObject (CONTAINER_NAME);
            go.name = CONTAINER_NAME;
            CutoutBoard board = go.AddComponent<CutoutBoard> ();
            // The Image is on the same GameObject as the board, so m_boardImage.rectTransform and
            // the board's own RectTransform are one object. PiecePositionToWorld relies on this.
            board.m_boardImage = go.AddComponent<Image> ();
            return board;
        }

        public void Initialize (StartCutoutActivityPayload<CutoutLevel> puzzleInfo, Action onInitialized) {
            m_onInitialized = onInitialized;
            m_activity = new CutoutActivity (puzzleInfo);
            m_pieceInfo = puzzleInfo.m_engineInfo.m_contentInfo.m_pieceInfo;
            // The piece info and count are set before ClearPieces and before the coroutine starts.
            // SetLevel and the controller's CreatePieces read them.
            m_numberPieces = m_pieceInfo.Count;
            ClearPieces ();

            this.gameObject.transform.SetAsLastSibling ();
            // The first key of the bundle dictionary is used; the controller's DownloadBundles
            // downloads that same first key. ElementAt(0) throws if the dictionary is empty.
            m_cidBundleKey = puzzleInfo.m_engineInfo.m_unityBundleInfo.m_bundleInfo.Keys.ToList ().ElementAt (0);
            this.StartCoroutine (PrepareBoard ());
        }

        private IEnumerator PrepareBoard () {
            // Loading starts only at the end of the frame, so onInitialized is never called
            // synchronously from inside Initialize.
            yield return new WaitForEndOfFrame ();
            m_puzzleTexture = ActivityBundleLoader.Instance.GetAsset<Texture2D> (m_cidBundleKey, Path.GetFileNameWithoutExtension (m_activity.m_backgroundImagePath));
            m_boardImage.SetTexture (m_puzzleTexture);

            // Textures are appended in m_pieceInfo order, so pieceTextures[i] belongs to
            // pieceInfo[i].
            foreach (PieceInfo info in m_pieceInfo) {
                Texture2D piece = ActivityBundleLoader.Instance.GetAsset<Texture2D> (m_cidBundleKey, Path.GetFileNameWithoutExtension (info.m_imagePath));
                m_pieceTextures.Add (piece);
            }

            // The device type picks the Resources folder: a tablet loads "Tablet/" +
            // PREFAB_BACKGROUND_NAME, and any other device loads "Phone/".
            string devId = "Phone/";
            if (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType () == CYDAVIK.Core.V1.Settings.HandheldType.TABLET) {
                devId = "Tablet/";
            }
            m_backgroungImage =
                UnityEngine.Object.Instantiate (Resources.Load (devId + Board.PREFAB_BACKGROUND_NAME)) as GameObject;

            if (m_onInitialized != null) {
                m_onInitialized ();
            }
        }

        public Vector2 PiecePositionToWorld (CutoutPiece piece, Vector2 localPosition) {

            RectTransform myRect = this.gameObject.GetComponent<RectTransform> ();
            Rect r = myRect.rect;
            // Flips y from a top-down coordinate to a bottom-up one, then moves the origin from
            // the corner to the centre and offsets by half the piece size. Example: board 800x600,
            // piece 100x50, local (0,0) gives y=600, minus (400-50, 300+25), which is (-350, 275)
            // before the world transform.
            localPosition.y = m_boardImage.rectTransform.rect.height - localPosition.y;
            localPosition -= (new Vector2 (r.width / 2, r.height / 2) - new Vector2 (piece.pieceWidth / 2, -piece.pieceHeight / 2));
            Vector2 worldPosition = transform.localToWorldMatrix.MultiplyPoint (localPosition);
            return worldPosition;
        }

        public override void AddPiece (Piece p) {
            CutoutPiece cut_piece = p as CutoutPiece;
            // m_pieces and m_objectPieces stay parallel. A piece that is not a CutoutPiece makes
            // cut_piece null and throws at cut_piece.gameObject.
            m_pieces.Add (cut_piece);
            m_objectPieces.Add (cut_piece.gameObject);
        }

        public void ActivateNextPiece (int index) {
            // index follows AddPiece order. Enabling raycasts and interaction on the preview's
            // CanvasGroup lets the toolbox preview receive input.
            CutoutPiece nextPiece = pieces[index];
            CanvasGroup cg = nextPiece.previewDragItem.GetComponent<CanvasGroup> ();
            if (cg != null) {
                cg.blocksRaycasts = true;
                cg.interactable = true;
            }

        }

        public override void DoAlign () {
            float deltaSize = 8f;
            Rect spriteSizeOnScreen = new Rect (0f, 0f, this.m_puzzleTexture.width, this.m_puzzleTexture.height);
            RectTransform boardRect = base.GetComponent<RectTransform> ();
            RectTransform parentRect = (boardRect.parent as RectTransform);
            // The board is sized to the texture in pixels, then scaled uniformly to fit its
            // parent. Example: parent 1024x768, texture 2048x1024 gives min(0.5, 0.75) = 0.5. This
            // requires PrepareBoard to have loaded m_puzzleTexture.
            float scale = Mathf.Min (parentRect.rect.width / spriteSizeOnScreen.width, parentRect.rect.height / spriteSizeOnScreen.height);
            boardRect.anchorMax = Vector2.one / 2f;
            boardRect.anchorMin = Vector2.one / 2f;
            boardRect.pivot = Vector2.one / 2f;
            boardRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, spriteSizeOnScreen.width);
            boardRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, spriteSizeOnScreen.height);
            boardRect.localScale = Vector3.one * scale;

            RectTransform bgRect = this.m_backgroungImage.GetComponent<RectTransform> ();
            // The background moves to the board's parent, keeping local values. At 8 units larger
            // before scaling, it leaves a 4-unit border on each side behind the board.
            bgRect.SetParent (base.transform.parent, false);
            bgRect.anchorMax = Vector2.one / 2f;
            bgRect.anchorMin = Vector2.one / 2f;
            bgRect.pivot = Vector2.one / 2f;
            bgRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, spriteSizeOnScreen.width + deltaSize);
            bgRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, spriteSizeOnScreen.height + deltaSize);
            bgRect.localScale = Vector3.one * scale;

            // Moving the board last among its siblings draws it over the background that was just
            // parented beside it.
            boardRect.SetAsLastSibling ();
        }

        public class PiecePositionRegistry {
            private Dictionary<int, List<Vector2>> m_registry = new Dictionary<int, List<Vector2>> ();

            /// <summary>
            /// Each piece id gets its own list, created on first registration. Duplicate positions
            /// are kept as separate entries.
            /// </summary>
            public void RegisterPositionForPiece (int pieceId, Vector2 position) {
                List<Vector2> positions = null;
                if (!m_registry.TryGetValue (pieceId, out positions)) {
                    positions = new List<Vector2> ();
                    m_registry.Add (pieceId, positions);
                }
                positions.Add (position);
            }

            public Vector2 PopPositionForPieceAny (int pieceId) {
                // An unregistered id throws KeyNotFoundException and an emptied list throws
                // InvalidOperationException. Otherwise it removes and returns the most recently
                // registered position.
                var positions = m_registry[pieceId];
                if (positions.Count == 0) {
                    throw new System.InvalidOperationException ("No registered positions anymore");
                }
                int index = positions.Count - 1;
                var tmp = positions[index];
                positions.RemoveAt (index);
                return tmp;
            }

            public Vector2 ? PopPositionForPiece (int pieceId, System.Func<Vector2, bool> selector) {
                Vector2 ? result = null;
                var positions = m_registry[pieceId];
                if (positions.Count == 0) {
                    throw new System.InvalidOperationException ("No registered positions anymore");
                }
                int len = positions.Count;
                // Returns the first matching position in registration order and removes it, or
                // null if none matches. Removing is safe because the loop breaks at once.
                for (int i = 0; i < len; i++) {
                    Vector2 pos = positions[i];
                    if (selector (pos)) {
                        positions.RemoveAt (i);
                        result = pos;
                        break;
                    }
                }

                return result;
            }

            public IEnumerable<Vector2> GetAllPositionsForPiece (int pieceId) {
                // The iterator is deferred, so the dictionary lookup and any KeyNotFoundException
                // happen on first enumeration, not at the call. Popping positions while
                // enumerating throws InvalidOperationException.
                List<Vector2> positions = m_registry[pieceId];
                foreach (Vector2 pos in positions) {
                    yield return pos;
                }
            }
        }
    }
}
