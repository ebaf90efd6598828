using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	/// <summary>Difficulty of a paint-by picture.</summary>
	public enum LevelDifficulty
	{
		BEGINER,
		MEDIUM,
		ADVANCED
	}

	/// <summary>The palette of the picture: the side tray builds its color buttons from it.</summary>
	public class SelectPaletteOC : OutputCommand
	{
		public SelectPaletteOC()
		{
		}

		public SelectPaletteOC(ColorInfoContainer palette)
		{
			this.palette = palette;
		}

		public ColorInfoContainer palette { get; set; }
	}

	/// <summary>
	/// A region got its right color: it is marked painted and filled (ChangeLayerByColorFillingOC
	/// does the fill). When every region is done, PaintByEndDrawingOC tells so.
	/// </summary>
	public class ChangeLayerByColorFillingIC : InputCommand
	{
		public ChangeLayerByColorFillingIC()
		{
		}

		public ChangeLayerByColorFillingIC(int targetLayerId, Color color)
		{
			this.targetLayerId = targetLayerId;
			this.color = color;
		}

		public int targetLayerId { get; set; }
		public Color color { get; set; }
		public Color oldColor { get; set; }

		protected override List<OutputCommand> Execute(Model model)
		{
			var doc = model.activeDocument as PaintByDocument;
			var outputs = new List<OutputCommand>();
			Layer layer = doc.layers.GetById(targetLayerId);
			if (layer == null) {
				return outputs;
			}
			oldColor = layer.color;
			layer.isPaintedCorrectly = true;
			layer.color = color;
			outputs.Add(new ChangeLayerByColorFillingOC(targetLayerId, color));
			PaintByLevelInfo level = doc.GetCurrentLevel();
			if (level != null && level.AreAllPartsPaintedCorrectly(doc.layers)) {
				outputs.Add(new PaintByEndDrawingOC(true));
			}
			return outputs;
		}
	}
}
