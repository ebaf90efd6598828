/*
 * An output command that carries the drawing document and the blank-layer flag to views. Its own
 * Execute does nothing and returns 0, and ToString gives only the type name.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintingPages
{
	public class CreateAndInitArtToolboxOC : OutputCommand
	{
		public DrawingDocument doc { get; set; }
		public bool isLayerBlank { get; set; }

		public CreateAndInitArtToolboxOC()
		{
		}

		public CreateAndInitArtToolboxOC( DrawingDocument doc, bool isLayerBlank)
		{
			this.doc = doc;
			this.isLayerBlank = isLayerBlank;
		}

		public override string ToString()
		{
		    return string.Format("{0}", GetType().Name);
		}

		protected override float Execute( View view )
		{
			return 0.0f;
		}
	}
}
