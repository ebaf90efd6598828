/*
 * Builds a jigsaw board from one puzzle image: it keeps a PNG copy of the image, generates or
 * accepts a grid of edge shapes per piece, and renders the board texture, optionally shading every
 * cut-in edge of every cell. Initialize has to run first, because it stores the source image and
 * creates the background that SetLevel, CreatePreview and DoAlign read. SetLevel or SetLevelData
 * then takes the grid size from the activity's level and rebuilds the board texture.
 * GetPieceWorldPosition and DoAlign map grid cells and image size onto the board's RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using CYDAVIK.Core.V1;
using CYDAVIK.Puzzles.V1.DataTypes;
using Vector2Int = CYDAVIK.Puzzles.V1.DataTypes.Vector2Int;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	/// <summary>
	/// Plain holder of grid size and image; note that the constructor takes columns before rows.
	/// </summary>
	public class JigsawData
	{
		int m_rows;
		int m_columns;
		Texture2D m_image;

		public JigsawData(int columns, int rows, Texture2D image)
		{
			m_rows = rows;
			m_columns = columns;
			m_image = image;
		}

		public int rows
		{
			get{ return m_rows; }
		}

		public int columns
		{
			get{ return m_columns; }
		}

		public Texture2D image
		{
			get{ return m_image; }
			set{ m_image = value; }
		}
	}

	public class JigsawBoard : Board
	{
		/// <summary>
		/// Indexed by level minus one, so levels 1 to 6 draw outlines and 7 to 10 do not; any level
		/// outside 1 to 10 throws IndexOutOfRangeException.
		/// </summary>
		static readonly bool[] m_previewOutlineByLevel     = {true,  true,  true,  true,  true,  true,  false, false, false, false};
		static readonly bool[] m_boardOutlineByLevel       = {true,  true,  true,  true,  true,  true,  false, false, false, false};

		EdgesConfiguration[,] m_edges;
		int m_boardX;
		int m_boardY;
		Texture2D m_boardTexture;
		SourceTextureDef? m_sourceTextureDef;

		public int boardX
		{
			get{ return m_boardX; }
		}
		
		public int boardY
		{
			get{ return m_boardY; }
		}
		public Image image
		{
			get
			{
				return m_boardImage;
			}
		}
		
		public EdgesConfiguration[,] edges
		{
			get { return m_edges; }
		}
		public JigsawActivity activity
		{
			get { return m_activity as JigsawActivity; }
		}
		public Texture2D boardTexture
		{
			get{ return m_boardTexture; }
		}

		/// <summary>
		/// Builds a new list on every read, so adding to it does not change the board; a piece that
		/// is not a JigsawPiece makes Cast throw.
		/// </summary>
		public List<JigsawPiece> pieces
		{
			get
			{
				return m_pieces.Cast<JigsawPiece>().ToList();
			}
		}
		public GameObject backgroundImage 
		{
			get { return m_backgroungImage; }
		}

		public static bool IsPreviewNeedsOutlines(int level)
		{
			return m_previewOutlineByLevel[level - 1];
		}
		
		public static bool IsBoardNeedsOutlines(int level)
		{
			return m_boardOutlineByLevel[level - 1];
		}

		protected override void Awake ()
		{
			base.Awake();
			m_boardX = 0;
			m_boardY = 0;
		}

		/// <summary>
		/// Unlike SetLevel, uses a caller-supplied edge grid, which must be laid out [rows,
		/// columns] to match the level size, and also turns off the background stroke.
		/// </summary>
		public void SetLevelData(int level, EdgesConfiguration[,] edgesConfiguration)
		{            
            m_levelIndex = level;
            m_level = activity.GetLevel<JigsawLevel>(level);
            var dt = GetBoardColsRowsByLevel(level);
            m_edges = edgesConfiguration;
			m_boardX = dt.x;
			m_boardY = dt.y;
			ApplyPuzzleTextureOutlines();
			
			
			if (m_backgroundController != null)
				m_backgroundController.SetStroke(false);
		}

		/// <summary>
		/// Edges are regenerated at random on each call, so calling twice for one level gives a
		/// different cut pattern.
		/// </summary>
		public override void SetLevel(int levelToSet)
		{            
            m_levelIndex = levelToSet;
            m_level = activity.GetLevel(levelToSet);
            var dt = GetBoardColsRowsByLevel(levelToSet);
            m_edges = GenerateEdgesConfiguration(dt);
			m_boardX = dt.x;
			m_boardY = dt.y;
			ApplyPuzzleTextureOutlines();
		}

		void ApplyPuzzleTextureOutlines()
		{
			m_boardTexture = CreatePreview(m_levelIndex, new Vector2Int(m_boardX, m_boardY), m_edges, IsBoardNeedsOutlines(m_levelIndex));
		}

		/// <summary>
		/// Also overwrites m_level as a side effect; x is columns and y is rows.
		/// </summary>
		public Vector2Int GetBoardColsRowsByLevel(int level)
		{
			m_level = activity.GetLevel<JigsawLevel>(level);
			var dt = m_level as JigsawLevel;
			return new Vector2Int(dt.m_columns, dt.m_rows);
		}

		/// <summary>
		/// Returns null when no object named CONTAINER_NAME exists or it has no JigsawBoard.
		/// </summary>
		public static JigsawBoard Find()
		{
			GameObject container = GameObject.Find(CONTAINER_NAME);
			JigsawBoard board = null;
			if (container != null)
			{
				board = container.GetComponent<JigsawBoard>();
			}
			return board;
		}

		public static JigsawBoard Create()
		{
			GameObject obj = new GameObject(CONTAINER_NAME);
			JigsawBoard board = obj.AddComponent<JigsawBoard>();
			board.m_boardImage = obj.AddComponent<Image>();
			return board;
		}

		/// <summary>
		/// Row 0 is the top row because y is flipped. Example: rect 400x300, board 4x3, pivot 0.5
		/// gives 100x100 cells; cell (1,0) gives x = 100+50-200 = -50 and y = 200+50-150 = 100, and
		/// then goes to world space.
		/// </summary>
		public Vector2 GetPieceWorldPosition(Vector2Int pieceCoordinates)
		{
			RectTransform rectTr = gameObject.GetComponent<RectTransform>();
			var rc = rectTr.rect;
			
			Vector2 localPosition = new Vector2();
			Vector2 pieceSize = new Vector2(rc.size.x / boardX, rc.size.y / boardY);
			localPosition.x = pieceSize.x * pieceCoordinates.x;
			localPosition.y = pieceSize.y * (boardY - pieceCoordinates.y - 1);
			localPosition.x += pieceSize.x / 2f;
			localPosition.y += pieceSize.y / 2f;
			localPosition.x -= rc.size.x * rectTr.pivot.x;
			localPosition.y -= rc.size.y * rectTr.pivot.y;
			
			localPosition = transform.localToWorldMatrix.MultiplyPoint(localPosition);
			return localPosition;
		}

		/// <summary>
		/// Old pieces are cleared before the new image is stored.
		/// </summary>
		public void Initialize(Activity activity, Texture2D puzzleTexture)
		{			
			m_activity = activity;
			ClearPieces();
			var texDef = new SourceTextureDef(puzzleTexture);
			OnBoardTextureReady(texDef);
		}

		/// <summary>
		/// Every GetClonedTexture call decodes a fresh texture, so the board texture here is
		/// separate from the ones CreatePreview makes.
		/// </summary>
		private void OnBoardTextureReady(SourceTextureDef texDef)
		{
			sourceTextureDef = texDef;
			m_boardTexture = sourceTextureDef.Value.GetClonedTexture();

			m_boardImage.SetTexture(m_boardTexture);


            // Picks the background prefab from a Phone/ or Tablet/ resources folder by device
            // type.
            string deviceFolderPrefix = "Phone/";
            if (QualityManager.GetDeviceType() == HandheldType.TABLET)
                deviceFolderPrefix = "Tablet/";

			m_backgroungImage = GameObject.Instantiate( Resources.Load(deviceFolderPrefix + PREFAB_BACKGROUND_NAME) ) as GameObject;
			m_backgroundController = m_backgroungImage.GetComponent<PuzzleBackgroundController>();
		}

		/// <summary>
		/// Grid is [row, column]. Outer sides are Flat; bottom and right inner sides are random;
		/// top and left take the opposite of the neighbour's bottom or right, so shared sides
		/// interlock. Example: if cell (0,0) gets Right = CutIn, cell (0,1) gets Left = CutOut.
		/// </summary>
		public static EdgesConfiguration[,] GenerateEdgesConfiguration(Vector2Int size)
		{
			var edgesConfiguration = new EdgesConfiguration[size.y,size.x];
			for (int i = 0; i < size.y; i++)
			{
				for (int j = 0; j < size.x; j++)
				{
					var edgeConfig = new EdgesConfiguration();
					if (i == 0)
					{
						edgeConfig[EdgeEnum.Top] = EdgeTypeEnum.Flat;
					}
					else
					{
						edgeConfig[EdgeEnum.Top] = edgesConfiguration[i-1, j][EdgeEnum.Bottom] == EdgeTypeEnum.CutOut ?
							EdgeTypeEnum.CutIn : EdgeTypeEnum.CutOut;
					}

					if (i == size.y - 1)
					{
						edgeConfig[EdgeEnum.Bottom] = EdgeTypeEnum.Flat;
					}
					else
					{
						edgeConfig[EdgeEnum.Bottom] = Random.Range(0,2) == 0 ? 
							EdgeTypeEnum.CutOut : EdgeTypeEnum.CutIn;
					}

					if (j == 0)
					{
						edgeConfig[EdgeEnum.Left] = EdgeTypeEnum.Flat;
					}
					else
					{
						edgeConfig[EdgeEnum.Left] = edgesConfiguration[i, j-1][EdgeEnum.Right] == EdgeTypeEnum.CutOut ?
							EdgeTypeEnum.CutIn : EdgeTypeEnum.CutOut;
					}

					if (j == size.x - 1)
					{
						edgeConfig[EdgeEnum.Right] = EdgeTypeEnum.Flat;
					}
					else
					{
						edgeConfig[EdgeEnum.Right] = Random.Range(0,2) == 0 ? 
							EdgeTypeEnum.CutOut : EdgeTypeEnum.CutIn;
					}

					edgesConfiguration[i, j] = edgeConfig;
				}
			}

			return edgesConfiguration;
		}

		/// <summary>
		/// p must be a JigsawPiece, since reading gameObject after a failed cast throws.
		/// </summary>
		public override void AddPiece(Piece p)
		{
			var jigPiece = p as JigsawPiece;
			m_pieces.Add(jigPiece);
			m_objectPieces.Add(jigPiece.gameObject);
		}

		SourceTextureDef? sourceTextureDef
		{
			get { return m_sourceTextureDef; }
			set { m_sourceTextureDef = value; }
		}

		/// <summary>
		/// With outlines, a darkening mask is built cell by cell and alpha-blended over a clone of
		/// the source; without them, the result is a plain clone. The caller owns the returned
		/// texture. Cell size uses integer division, e.g. 1024 / 4 = 256.
		/// </summary>
		public Texture2D CreatePreview(int level, Vector2Int boardColsRows, EdgesConfiguration[,] edgesConfiguration, bool drawOutlines)
		{
			Texture2D resultTex = null;
			if (drawOutlines)
			{
				Texture2D tex = sourceTextureDef.Value.GetClonedTexture();
				Texture2D resultDigTex = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
				resultDigTex.filterMode = FilterMode.Bilinear;
				Blitter.Blit(Blitter.ClearTexture, resultDigTex);

				Vector2Int pieceSize = new Vector2Int(tex.width/boardColsRows.x, tex.height/boardColsRows.y);
				var digMasks = new EdgesAttributes<JigsawCutMaskRenderer.TextureDefinition>();
				// One mask per edge side, rendered at cell size and then blurred, is reused for
				// every cell.
				foreach (var edge in digMasks.AllEdges)
				{
					digMasks[edge] = JigsawGameControl.instance.curveRenderer.RenderToTexture(pieceSize, edge);
					var digTex = digMasks[edge];
					Blitter.Blur(digTex.texture, 0, 1.0f, 2, Blitter.BlurType.SgxGauss);
				}

				for (int i = 0, rowsLength = edgesConfiguration.GetLength(0); i < rowsLength; i++)
				{
					for (int j = 0, colsLength = edgesConfiguration.GetLength(1); j < colsLength; j++)
					{
						var config = edgesConfiguration[i, j];
						// Texture y runs upward, so row i lands at (rows-1-i) cells from the
						// bottom, which puts row 0 at the top.
						Vector2Int blitPos = new Vector2Int(j * pieceSize.x, (rowsLength - 1 - i) * pieceSize.y);
						var rt = RenderTexture.GetTemporary(pieceSize.x, pieceSize.y, 0, RenderTextureFormat.ARGB32);
						Graphics.Blit(Blitter.ClearTexture, rt);
						// Only CutIn sides add their mask, and they are blended additively, so
						// corners where two sides meet sum up.
						foreach (var edge in digMasks.AllEdges)
							if (config[edge] == EdgeTypeEnum.CutIn)
							{
								var digTez = digMasks[edge];
								Graphics.Blit(digTez.texture, rt, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.OneOne));
							}
					
						// ReadPixels copies from the active render texture, which is then reset
						// and the temporary released.
						RenderTexture.active = rt;
						resultDigTex.ReadPixels(new Rect(0, 0, rt.width, rt.height), blitPos.x, blitPos.y);

						RenderTexture.active = null;
						RenderTexture.ReleaseTemporary(rt);
					}
				}
				resultDigTex.Apply();

				// The shared edge masks are destroyed only after every cell has been drawn.
				foreach (var edge in digMasks.AllEdges)
					GameObject.Destroy(digMasks[edge].texture);

				// Blurring the whole mask again softens seams between cells before compositing.
				Blitter.Blur(resultDigTex, 0, 2.0f, 2, Blitter.BlurType.StandardGauss);
			
				var resultTexRenderTex = RenderTexture.GetTemporary(sourceTextureDef.Value.size.x, sourceTextureDef.Value.size.y, 0, RenderTextureFormat.ARGB32);
				Graphics.Blit(tex, resultTexRenderTex);
				GameObject.Destroy(tex);
				tex = null;
			
				// The blurred mask is blended by its alpha over the copied image, then the mask
				// texture is freed.
				Graphics.Blit(resultDigTex, resultTexRenderTex, Blitter.GetAdditiveBlitMaterial(Blitter.BlendEnum.SrcAlphaOneMinusSrcAlpha));
				GameObject.Destroy(resultDigTex);
				resultDigTex = null;

				resultTex = new Texture2D(sourceTextureDef.Value.size.x, sourceTextureDef.Value.size.y, TextureFormat.ARGB32, false);
				resultTex.filterMode = FilterMode.Bilinear;
				// Reads the composite back into a CPU texture so it can be returned as a
				// Texture2D.
				RenderTexture.active = resultTexRenderTex;
				resultTex.ReadPixels(new Rect(0,0,resultTex.width, resultTex.height), 0, 0);
				resultTex.Apply();

				RenderTexture.active = null;
				RenderTexture.ReleaseTemporary(resultTexRenderTex);
			}
			else
			{
				resultTex = sourceTextureDef.Value.GetClonedTexture();
			}

			return resultTex;
		}
		
		/// <summary>
		/// Board and background are sized to the source pixels and scaled uniformly to fit the
		/// parent. Example: parent 1600x900 with source 1000x500 gives min(1.6, 1.8) = 1.6.
		/// </summary>
		public override void DoAlign()
		{
			RectTransform tr = GetComponent<RectTransform>();
			RectTransform parentTr = tr.parent as RectTransform;
			float scale = Mathf.Min(parentTr.rect.width / sourceTextureDef.Value.size.x, parentTr.rect.height / sourceTextureDef.Value.size.y);

			tr.anchorMax   = Vector2.one / 2;
			tr.anchorMin   = Vector2.one / 2;
			tr.pivot       = Vector2.one / 2;

			tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sourceTextureDef.Value.size.x);
			tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,   sourceTextureDef.Value.size.y);
			tr.localScale = Vector3.one * scale;
			RectTransform bgRect = m_backgroungImage.GetComponent<RectTransform>();
			// The background is moved to the board's parent and made BACKGROUND_OFFSET larger, so
			// it shows around the board.
			bgRect.SetParent(transform.parent, false);
			bgRect.anchorMax   = Vector2.one / 2;
			bgRect.anchorMin   = Vector2.one / 2;
			bgRect.pivot       = Vector2.one / 2;
			bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sourceTextureDef.Value.size.x  + BACKGROUND_OFFSET);
			bgRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,   sourceTextureDef.Value.size.y + BACKGROUND_OFFSET);
			bgRect.localScale = new Vector3(scale, scale, 1f);
			
			// Drawing the board last among its siblings keeps it on top of the background.
			tr.SetAsLastSibling();
		}

		void OnDestroy()
		{
			if (m_boardImage != null)
			{
				// Frees the texture behind the image's sprite and the sprite itself when the board
				// is destroyed.
				GameObject.Destroy(m_boardImage.sprite.texture);
				GameObject.Destroy(m_boardImage.sprite);
			}
		}

		/// <summary>
		/// Stores the source as PNG bytes plus its size; each GetClonedTexture returns a new
		/// texture that the caller must destroy. LoadImage resizes the 4x4 placeholder to the
		/// decoded size.
		/// </summary>
		private struct SourceTextureDef
		{
			byte[] m_data;
			Vector2Int m_size;

			public SourceTextureDef(Texture2D texture)
			{
				m_data = texture.EncodeToPNG();
				m_size = new Vector2Int(texture.width, texture.height);
			}

			public Texture2D GetClonedTexture()
			{
				Texture2D resTex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				resTex.LoadImage(m_data);
				return resTex;
			}

			public Vector2Int size
			{
				get { return m_size; }
			}
		}
	}


}
