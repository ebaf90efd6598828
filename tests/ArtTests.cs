// The art tests: the drawing engine, the art toolbox and the colouring page, each from the start: log in, open the
// activity the way the site does (a loadscene link with its cid), then use it as a child would.
using CYDAVIK.Art.V1.PaintByMVC;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class ArtTests
	{
		/// <summary>Logs in from the start and opens the site's link to an art activity; waits for its art toolbox.</summary>
		internal static void OpenActivity(string link)
		{
			OpenActivity(link, () => ArtToolBox.Find() != null);
		}

		internal static void OpenActivity(string link, System.Func<bool> ready)
		{
			App.LogIn();
			Transmitter.instance.Send(new LoadSceneSC(link, null, false));
			Assert.True(Player.RunUntil(ready, 600), "activity not ready");
			Player.Frames(100);
		}

		private static Color Pixel(int x, int y)
		{
			return LayerViewSet.instance.GetActiveLayerView().texture.GetPixel(x, y);
		}

		private static void Click(string path)
		{
			Driver.Click(Driver.Find(path));
			Player.Frames(5);
		}

		[Fact]
		public void ColouringPageFillStrokeShapeUndoRedoChangeTheLayerPixels()
		{
			OpenActivity("/html5/abc/art/coloring_page?cid=2005");
			Assert.Equal(0f, Pixel(320, 240).a);

			// Masked filling (the page has a colour guide) in the default red: a tap fills the left room only, on the
			// drawing layer above the picture.
			Click("DrawingSurface");
			Assert.Equal(Color.red, Pixel(320, 240));
			Assert.Equal(Color.red, Pixel(32, 32));
			Assert.Equal(0f, Pixel(480, 240).a);
			Assert.Equal(0f, Pixel(416, 240).a);

			Click("UndoButton");
			Assert.Equal(0f, Pixel(32, 32).a);
			Facade.instance.Run(new RedoIC());
			Player.Frames(5);
			Assert.Equal(Color.red, Pixel(32, 32));

			// Free colouring with the pencil in blue: a drag to the right paints across the wall into the right room.
			Click("ModeRight");
			Click("PresetBlue");
			Driver.Drag(Driver.Find("DrawingSurface"), 160 * BoardScale(), 0);
			Player.Frames(5);
			Assert.Equal(Color.blue, Pixel(448, 240));
			Assert.Equal(0f, Pixel(448, 320).a);

			// A square from the shape panel (tool switches are one a second), dragged 60 px right: it lands to the right at
			// its size (the page leaves room for the frame's margins); then set where its frame stands.
			int blue = Count(Color.blue);
			Click("ToolRight");
			Player.Wait(1.5f);
			Click("ToolRight");
			Player.Wait(1.5f);
			Click("Square");
			ShapeFrame shape = Object.FindObjectOfType<ShapeFrame>();
			RectTransform frame = (RectTransform)typeof(ShapeFrame).GetField("m_frame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(shape);
			Vector3 at = frame.position;
			Vector2 size = frame.sizeDelta;
			UIInput.PointerDrag drag = UIInput.BeginDrag(shape.gameObject);
			drag.Move(new Vector2(60, 0));
			Player.Frame();
			drag.End();
			Assert.True(frame.position.x > at.x && frame.sizeDelta == size, "the placed shape does not land where dragged");
			Click("SetButton");
			Assert.True(Count(Color.blue) > blue + 10, "no square");

			// The document saves to its folder and loads back with the same layers, pixels, rects and colours.
			DrawingDocument doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
			string error;
			Saver.instance.SaveObjectInFolder(DocumentFolderType.PERSISTENT_DATA, "paintingpages", "saved", "house", doc, out error);
			Assert.Null(error);
			DrawingDocument loaded = (DrawingDocument)Loader.instance.LoadObjectInFolder(DocumentFolderType.PERSISTENT_DATA, "paintingpages", "saved", "house", out error, doc.GetType());
			Assert.Null(error);
			Assert.Equal(doc.layers.GetChildrenIds(), loaded.layers.GetChildrenIds());
			Assert.Equal(doc.width, loaded.width);
			Assert.Equal(doc.primaryColor, loaded.primaryColor);
			Assert.Equal(doc.secondaryColor, loaded.secondaryColor);
			foreach (int id in doc.layers.GetChildrenIds())
			{
				Assert.Equal(doc.layers.GetById(id).texture.GetPixels(), loaded.layers.GetById(id).texture.GetPixels());
				Assert.Equal(doc.layers.GetById(id).rect, loaded.layers.GetById(id).rect);
			}
		}

		[Fact]
		public void ToolboxToolColourShadeAndLineAreWhatTheNextStrokeUses()
		{
			OpenActivity("/html5/abc/art/coloring_page?cid=2005");
			Click("ModeRight");

			// The brush from the tool panel in the green preset: a wide stroke.
			Click("ToolNavigation");
			Click("Brush");
			Assert.Equal(2, PaintingPagesDrawingController.instance.activeTool.id);
			Click("PresetGreen");
			Driver.Drag(Driver.Find("DrawingSurface"), 64 * BoardScale(), 0);
			Player.Frames(5);
			Color green = new Color(0, 0.6f, 0);
			Assert.Equal(green, Pixel(352, 240));
			Assert.Equal(green, Pixel(352, 246));

			// The palette: a hue from the slider, then the darkest shade of it, is the pencil's next colour.
			Click("ToolNavigation");
			Click("Pencil");
			Click("PaletteButton");
			Driver.Drag(Driver.Find("HueSlider"), 0, 30);
			Player.Frames(5);
			Color shade = Driver.Find("Tone0").GetComponent<UnityEngine.UI.Image>().color;
			Click("Tone0");
			Assert.NotEqual(green, shade);
			Assert.Equal(shade, PaintingPagesDrawingController.instance.primaryColor);
			Driver.Drag(Driver.Find("DrawingSurface"), 0, 80 * BoardScale());
			Player.Frames(5);
			Assert.True(Near(shade, Pixel(320, 288)), "stroke not in the shade");

			// The other hand, from the tool panel, turns the tool icon round.
			Click("ToolNavigation");
			Click("HandRight");
			Assert.Equal(180f, Driver.Find("ToolContainerIcon").transform.localEulerAngles.y, 1);
			Player.Wait(1.5f);

			// The widest line from the line panel.
			Click("ToolRight");
			Click("Line0");
			Assert.Equal(12, PaintingPagesDrawingController.instance.activeTool.size);
		}

		[Fact]
		public void EndDialogSavesToTheServerPrintsAndMakesAPuzzleOfTheSavedPicture()
		{
			OpenActivity("/html5/abc/art/coloring_page?cid=2005");
			Click("DrawingSurface");
			var loads = App.Record<LoadSceneSC>();
			Click("DoneButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("SaveButton") != null, 100), "no end dialog");
			Player.Frames(10);

			int saved = Driver.Server.State.Art.Count;
			Click("SaveButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("ConfirmSavingModal(Clone)") != null, 200), "no save confirmation");
			Assert.Equal("Your picture has been saved.", GameObject.Find("ConfirmSavingModal(Clone)").transform.Find("Message").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.Equal(saved + 1, Driver.Server.State.Art.Count);

			Click("PrintButton");
			Texture2D printed = new Texture2D(2, 2);
			printed.LoadImage(CYDAVIK.UI.V1.MobilePluginControl.instance.lastPrinted);
			Assert.Equal(640, printed.width);
			Assert.Equal(Color.red, printed.GetPixel(240, 240));
			Assert.Equal(Color.white, printed.GetPixel(528, 240));

			Click("MakePuzzleButton");
			Assert.True(Player.RunUntil(() => loads.Exists(l => l.m_scene == "JigsawMain"), 200), "no puzzle");
			string image = loads.Find(l => l.m_scene == "JigsawMain").m_parameters["imgurl"];
			Assert.NotNull(Driver.Server.State.GetArt(image));
		}

		[Fact]
		public void PaintByFillsARegionOnlyWithItsNumbersColourAndTheFinishedPictureEndsTheActivity()
		{
			OpenActivity("/html5/abc/art/paint_by?cid=2001", () => GameObject.Find("ColorButtonWords(Clone)") != null);
			LayerView drawing = LayerViewSet.instance.GetLayerViewById(PaintByActivityController.ID_DRAWING_LAYER);
			PaintByDocument doc = (PaintByDocument)Facade.instance.currentModel.activeDocument;

			// The head (under the centre) is number 1, red; blue is refused on this level, red counts.
			ChooseColour(Color.blue);
			Click("DrawingSurface");
			Assert.False(doc.layers.GetById(0).isPaintedCorrectly);
			Assert.Equal(0f, drawing.texture.GetPixel(320, 240).a);
			Assert.False(Driver.Find("Done").GetComponent<UnityEngine.UI.Button>().interactable);
			ChooseColour(Color.red);
			Click("DrawingSurface");
			Assert.True(doc.layers.GetById(0).isPaintedCorrectly);
			Assert.Equal(Color.red, drawing.texture.GetPixel(320, 240));
			Assert.Equal(0f, drawing.texture.GetPixel(480, 240).a);

			// The body, reached by a drag to the right, in blue; then Done ends the activity on the server.
			var ended = App.Record<TicketMachineDataSC>();
			ChooseColour(Color.blue);
			Driver.Drag(Driver.Find("DrawingSurface"), 160 * Driver.Find("LayerViewParent").transform.localScale.x, 0);
			Player.Frames(5);
			Assert.True(doc.layers.GetById(1).isPaintedCorrectly);
			Assert.Equal(Color.blue, drawing.texture.GetPixel(480, 240));
			Click("Done");
			Assert.True(Player.RunUntil(() => ended.Count > 0, 200), "activity not ended");
			Assert.NotNull(GameObject.Find("SaveButton"));
		}

		[Fact]
		public void PaintByLevelChangeCancelsTheActivityAndStartsTheNewLevel()
		{
			OpenActivity("/html5/abc/art/paint_by?cid=2001", () => GameObject.Find("ColorButtonWords(Clone)") != null);
			int results = Driver.Server.State.GameResults.Count;
			Click("Tab");
			Click("Level2");
			Click("AcceptLevelButton");
			Assert.True(Player.RunUntil(() => Driver.Server.State.GameResults.Count == results + 1, 300), "no restart");
			Assert.Contains(Driver.Server.State.GameResults.Values, r => (string)r["state"] == "cancelled");
			Assert.True(Player.RunUntil(() => ((PaintByDocument)Facade.instance.currentModel.activeDocument).level.allowIncorrect, 300), "level 2 not loaded");

			// Level 2 lets a wrong colour in, without counting it.
			Player.Frames(50);
			ChooseColour(Color.blue);
			Click("DrawingSurface");
			Assert.False(((PaintByDocument)Facade.instance.currentModel.activeDocument).layers.GetById(0).isPaintedCorrectly);
			Assert.Equal(Color.blue, LayerViewSet.instance.GetLayerViewById(0).GetColor());
		}

		[Fact]
		public void DotToDotJoinsTheDotsInOrderThenBecomesAColouringPage()
		{
			OpenActivity("/html5/abc/art/dot_to_dot?cid=2004", () => GameObject.Find("dot_5") != null);
			Player.Frames(100);
			DrawingDocument doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
			int lines = doc.GetActiveLayer().id;

			// A drag from dot 1 to dot 6 is refused: no line joins the document; dot 1 to dot 2 is one.
			DragDot(0, 5);
			Assert.Equal(0, Count(doc.layers.GetById(lines).texture, c => c.a > 0.5f));
			DragDot(0, 1);
			int drawn = Count(doc.layers.GetById(lines).texture, c => c.a > 0.5f);
			Assert.True(drawn > 5, "dots 1 and 2 not joined");
			for (int dot = 1; dot < 5; dot++)
			{
				DragDot(dot, dot + 1);
			}
			Assert.True(Count(doc.layers.GetById(lines).texture, c => c.a > 0.5f) > drawn + 20, "not all lines");

			// The finished picture turns into a colouring page with the art toolbox, without an exception.
			Assert.Equal(0, App.Exceptions(() =>
			{
				Assert.True(Player.RunUntil(() => ArtToolBox.Find() != null, 600), "no colouring page");
				Player.Frames(100);
			}));

			// A tap colours it in, on the layer the document selects; Done ends it with the end dialog, whose printed
			// picture holds the colouring.
			DrawingDocument page = (DrawingDocument)Facade.instance.currentModel.activeDocument;
			Assert.Equal(page.selectedLayerId, LayerViewSet.instance.activeLayerId);
			Click("DrawingSurface");
			Texture2D colouring = page.layers.GetById(page.selectedLayerId).texture;
			Color colour = System.Array.Find(colouring.GetPixels(), c => c.a > 0.99f);
			Assert.True(colour.a > 0.99f, "nothing coloured");
			Click("DoneButton");
			Assert.True(Player.RunUntil(() => GameObject.Find("SaveButton") != null, 200), "no end dialog");
			Player.Frames(10);
			Click("PrintButton");
			Texture2D printed = new Texture2D(2, 2);
			printed.LoadImage(CYDAVIK.UI.V1.MobilePluginControl.instance.lastPrinted);
			Assert.Contains(colour, printed.GetPixels());
		}

		[Fact]
		public void DotToDotLevelChangeCancelsTheActivityAndStartsItAgain()
		{
			OpenActivity("/html5/abc/art/dot_to_dot?cid=2004", () => GameObject.Find("dot_5") != null);
			Player.Frames(50);
			int results = Driver.Server.State.GameResults.Count;
			Click("LevelButton");
			Click("Level2");
			Click("AcceptLevelButton");
			Assert.True(Player.RunUntil(() => Driver.Server.State.GameResults.Count == results + 1, 300), "no restart");
			Assert.Contains(Driver.Server.State.GameResults.Values, r => (string)r["state"] == "cancelled");
		}

		private static void DragDot(int from, int to)
		{
			GameObject a = Driver.Find("dot_" + from);
			Vector2 delta = UIInput.ScreenPointOf(Driver.Find("dot_" + to)) - UIInput.ScreenPointOf(a);
			UIInput.Drag(a, delta);
			Player.Frames(10);
		}

		private static int Count(Texture2D texture, System.Func<Color, bool> match)
		{
			int n = 0;
			foreach (Color c in texture.GetPixels())
			{
				n += match(c) ? 1 : 0;
			}
			return n;
		}

		private static void ChooseColour(Color colour)
		{
			foreach (ColorButton button in Object.FindObjectsOfType<ColorButton>())
			{
				if (button.color == colour)
				{
					Driver.Click(button.transform.Find("Swatch").gameObject);
				}
			}
			Player.Frames(5);
		}

		/// <summary>The same colour, as the 8-bit pixels keep it.</summary>
		private static bool Near(Color a, Color b)
		{
			return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f && Mathf.Abs(a.b - b.b) < 0.01f && Mathf.Abs(a.a - b.a) < 0.01f;
		}

		private static int Count(Color color)
		{
			int n = 0;
			foreach (Color c in LayerViewSet.instance.GetActiveLayerView().texture.GetPixels())
			{
				n += c == color ? 1 : 0;
			}
			return n;
		}

		private static float BoardScale()
		{
			return Driver.Find("Board").transform.localScale.x;
		}
	}
}
