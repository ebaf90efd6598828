// The puzzle tests: the jigsaw (from a server payload and from saved user art), the cutout, the ticket machine at the
// end of an activity and its buttons; each after a login, the puzzle scene reached by the app's own scene-load command.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Puzzles.V1;
using CYDAVIK.Puzzles.V1.Cutout;
using CYDAVIK.Puzzles.V1.DataTypes;
using CYDAVIK.Puzzles.V1.Jigsaw;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class PuzzleTests
	{
		/// <summary>Starts the app and logs Sam in; his ticket balance on the server then.</summary>
		private static int LogIn()
		{
			App.LogIn();
			return (int)Driver.Server.State.GetMember("1001")["points"];
		}

		/// <summary>Loads the scene with the parameters, as the site's links do.</summary>
		private static void Load(string scene, Dictionary<string, string> parameters)
		{
			Transmitter.instance.Send(new LoadSceneSC(scene, parameters));
			Assert.True(Player.RunUntil(() => App.ActiveScene() == scene, 200), "no " + scene);
		}

		/// <summary>Drags the object so that the piece it carries lands on the world position.</summary>
		private static void DragTo(GameObject item, Vector3 from, Vector2 to)
		{
			Driver.Drag(item, to.x - from.x, to.y - from.y);
			Player.Frames(30);
		}

		private static void DropPreview(Piece piece, Vector2 at)
		{
			DragTo(piece.previewDragItem.gameObject, UIInput.ScreenPointOf(piece.previewDragItem.gameObject), at);
		}

		private static string Text(TicketMachine machine, string path)
		{
			return machine.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
		}

		/// <summary>The ticket machine once it has counted: the tickets earned and the new balance.</summary>
		private static TicketMachine CountedTicketMachine()
		{
			Assert.True(Player.RunUntil(() => TicketMachine.Find() != null && !TicketMachine.Find().awardingTickets
				&& TicketMachine.Find().playAgain.gameObject.activeSelf, 3000), "no ticket machine");
			Player.Frames(60);
			return TicketMachine.Find();
		}

		private static JigsawBoard JigsawWithPieces(int count)
		{
			Assert.True(Player.RunUntil(() => JigsawGameControl.instance != null && JigsawGameControl.instance.board != null
				&& JigsawGameControl.instance.board.pieces.Count == count, 600), "no jigsaw pieces");
			Player.Frames(10);
			return JigsawGameControl.instance.board;
		}

		[Fact]
		public void JigsawCutsThePictureWithMatchingEdgesSnapsNearPiecesAndTheLastEndsItWithTheTicketMachineWhoseButtonsLeadOn()
		{
			int balance = LogIn();
			Load("JigsawMain", new Dictionary<string, string> { ["cid"] = "2002" });
			JigsawBoard board = JigsawWithPieces(4);
			Assert.Equal(2, board.boardX);
			Assert.Equal(4, Driver.Find("Content").transform.childCount);

			int w = board.boardTexture.width / 2, h = board.boardTexture.height / 2;
			foreach (JigsawPiece piece in board.pieces)
			{
				Vector2Int at = PieceCoordinates(board, piece);
				EdgesConfiguration edges = piece.edgeDefinition;
				Assert.Equal(at.y == 0, edges[EdgeEnum.Top] == EdgeTypeEnum.Flat);
				Assert.Equal(at.x == 0, edges[EdgeEnum.Left] == EdgeTypeEnum.Flat);
				if (at.x == 0)
				{
					JigsawPiece right = board.pieces.First(p => PieceCoordinates(board, p).Equals(new Vector2Int(1, at.y)));
					Assert.NotEqual(EdgeTypeEnum.Flat, edges[EdgeEnum.Right]);
					Assert.NotEqual(edges[EdgeEnum.Right], right.edgeDefinition[EdgeEnum.Left]);
					// the cut mask, in real pixels: white inside this piece where its right side is cut in
					Texture2D mask = (Texture2D)piece.GetComponent<Image>().material.GetTexture("_MaskTex");
					Color inside = mask.GetPixel(w - 4, (1 - at.y) * h + h / 2);
					Assert.Equal(edges[EdgeEnum.Right] == EdgeTypeEnum.CutIn, inside.a > 0.5f);
				}
			}

			List<JigsawPiece> pieces = board.pieces;
			JigsawPiece first = pieces[0];
			DropPreview(first, first.worldPosition + new Vector2(120f, -90f));
			Assert.False(first.isPlaced);
			Assert.True(first.gameObject.activeSelf);
			GameObject tray = Driver.Find("ToolBox");
			DragTo(first.gameObject, first.transform.position, UIInput.ScreenPointOf(tray));
			Assert.False(first.gameObject.activeSelf);
			Assert.Equal(Driver.Find("Content").transform, first.previewDragItem.transform.parent);

			int requests = Driver.Server.RequestLog.Count;
			Player.Frames(60);
			Assert.DoesNotContain("user_end_activity", Driver.Server.RequestLog.Skip(requests));
			foreach (JigsawPiece piece in pieces)
			{
				DropPreview(piece, piece.worldPosition);
				Assert.True(piece.isPlaced);
				Assert.True(Vector2.Distance(piece.transform.position, piece.worldPosition) < 0.01f);
			}

			TicketMachine machine = CountedTicketMachine();
			Assert.Equal("5", Text(machine, "Machine/TicketIcon/Count"));
			Assert.Equal((balance + 5).ToString("N0"), Text(machine, "Machine/TotalTickets"));
			Assert.Equal(balance + 5, (int)Driver.Server.State.GetMember("1001")["points"]);

			var loads = App.Record<LoadSceneSC>();
			Driver.Click(machine.playAgain.gameObject);
			Assert.Contains(loads, l => l.m_scene == "JigsawMain" && l.m_doNotStack && l.m_parameters["cid"] == "2002");
			Assert.NotSame(board, JigsawWithPieces(4));
		}

		[Fact]
		public void JigsawOfSavedUserArtCutsThatPictureAndAHarderLevelPickedInTheSelectorGivesMorePieces()
		{
			Texture2D art = new Texture2D(90, 90, TextureFormat.ARGB32, false);
			art.SetPixels(Enumerable.Repeat(new Color(0.2f, 0.6f, 0.4f, 1f), 90 * 90).ToArray());
			art.Apply();
			LogIn();
			int requests = Driver.Server.RequestLog.Count;
			Driver.Server.State.Art["1001/mine.png"] = art.EncodeToPNG();
			Load("JigsawMain", new Dictionary<string, string> { ["imgurl"] = "1001/mine.png" });
			JigsawBoard board = JigsawWithPieces(4);
			Assert.Equal(90, board.boardTexture.width);
			Color corner = board.boardTexture.GetPixel(2, 2);
			Assert.True(Mathf.Abs(corner.g - 0.6f) < 0.02f && Mathf.Abs(corner.r - 0.2f) < 0.02f, corner.ToString());

			Driver.Click(Driver.Find("HeaderButton"));
			Driver.Click(Driver.Find("Level2"));
			Driver.Click(Driver.Find("AcceptButton"));
			board = JigsawWithPieces(9);
			Assert.Equal(3, board.boardX);
			Assert.Equal(9, Driver.Find("Content").transform.childCount);
			Assert.Equal("2", Driver.Find("UILayer/ToolBox/HeaderButton/Label").GetComponent<Text>().text);
			List<string> log = Driver.Server.RequestLog.Skip(requests).ToList();
			Assert.Contains("user_cancel_activity", log);
			Assert.Equal(2, log.Count(r => r == "user_start_user_art"));
		}

		[Fact]
		public void CutoutPiecesGoOntoTheirOutlinesAWrongPlaceIsRefusedAndTheLastEndsItThenFavouriteAndContinueDoTheirPart()
		{
			int balance = LogIn();
			Load("CutoutMain", new Dictionary<string, string> { ["cid"] = "2104" });
			Assert.True(Player.RunUntil(() => CutoutGameControl.instance != null && CutoutGameControl.instance.board != null
				&& CutoutGameControl.instance.board.pieces.Count == 3, 600), "no cutout pieces");
			Player.Frames(10);
			CutoutBoard board = CutoutGameControl.instance.board;
			List<CutoutPiece> pieces = board.pieces;
			Assert.Equal(3, Driver.Find("Content").transform.childCount);
			System.Func<CutoutPiece, Vector2> outline = p => board.PiecePositionToWorld(p, new Vector2(p.pieceInfo.m_X, p.pieceInfo.m_Y));

			DropPreview(pieces[0], outline(pieces[1]));
			Assert.False(pieces[0].isPlaced);
			DragTo(pieces[0].gameObject, pieces[0].transform.position, outline(pieces[0]) + new Vector2(20f, -10f));
			Assert.True(pieces[0].isPlaced);
			Assert.True(Vector2.Distance(pieces[0].transform.position, outline(pieces[0])) < 0.01f);
			var backs = App.Record<NativeBackButtonPressedSC>();
			DropPreview(pieces[1], outline(pieces[1]));
			DropPreview(pieces[2], outline(pieces[2]));
			Assert.True(pieces.All(p => p.isPlaced));

			TicketMachine machine = CountedTicketMachine();
			Assert.Equal("4", Text(machine, "Machine/TicketIcon/Count"));
			Assert.Equal((balance + 4).ToString("N0"), Text(machine, "Machine/TotalTickets"));
			Driver.Click(machine.favorite.gameObject);
			Assert.True(Player.RunUntil(() => GameObject.Find("FavoritesPopUp(Clone)") != null, 200), "no favourites popup");
			Assert.Contains("2104", Driver.Server.State.Favorites["1001"]);
			Assert.Empty(backs);
			Driver.Click(machine.continueButton.gameObject);
			Assert.Single(backs);
			var loads = App.Record<LoadSceneSC>();
			Driver.Click(machine.shopping.gameObject);
			Assert.Contains(loads, l => l.m_scene == "ShoppingPlaza");
		}

		[Fact]
		public void ContinueAfterAPuzzleLeavesOnlyTheHomepageAndTheShellWithTheTicketMachinesBalance()
		{
			int balance = LogIn();
			Load("JigsawMain", new Dictionary<string, string> { ["cid"] = "2002" });
			foreach (JigsawPiece piece in JigsawWithPieces(4).pieces)
			{
				DropPreview(piece, piece.worldPosition);
			}
			TicketMachine machine = CountedTicketMachine();
			Assert.Equal((balance + 5).ToString(), ShellTests.Text("TicketsText"));
			Driver.Click(machine.continueButton.gameObject);
			Assert.True(App.Eventually(App.AtHome, 600), "not back home");
			Player.Frames(10);
			Assert.Null(TicketMachine.Find());
			Assert.Null(GameObject.FindObjectOfType<GameController>());
			Assert.Equal("StudentHomepageMain", App.ActiveScene());
			Assert.True(CYDAVIK.DalneTia.Shell.Shell.instance.isActive);
			Assert.Equal(balance + 5, CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_points);
		}

		private static Vector2Int PieceCoordinates(JigsawBoard board, JigsawPiece piece)
		{
			int index = board.pieces.IndexOf(piece);
			return new Vector2Int(index % board.boardX, index / board.boardX);
		}
	}
}
