/*
 * A layer that also carries the text, font, font texture, size, position and offset used to render
 * text into its texture.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{
	public class TextLayer : Layer
	{
		[FontTexture]
		public Texture2D fontTexture				{ get; set; }
		public string 	 text						{ get; set; }
		public Font 	 ttfFont					{ get; set; }
		public int 		 fontSize					{ get; set; }
		public Vector2 	 position					{ get; set; }
		public Vector2   offSet						{ get; set; }
		public TextLayer() : base(){
			this.color 		= Color.white;
		}
		#region override

		public override string ToString ()
		{
			return string.Format ("Text {0}:Z={1};{2} ", id, zOrder, name);
		}

		#endregion

		/// <summary>
		/// The texture starts rect-sized and fully transparent (new Color() is 0,0,0,0), with the
		/// rect size truncated to ints. isMonoColor stays false, so Dispose won't destroy this
		/// texture. The name embeds layer.id as it stands after construction.
		/// </summary>
		public static TextLayer CreateTextLayer(Rect rect, 
		                                        Texture2D fontTexture,
		                                        string text,
		                                        Font ttfFont, int fontSize,
		                                        Color color,
		                                        Vector2 position, Vector2 offSet){
			TextLayer layer = new TextLayer();
			layer.fontTexture = fontTexture;
			layer.text		= text;
			layer.ttfFont	= ttfFont;
			layer.fontSize	= fontSize;
			layer.position 	= position;
			layer.offSet	= offSet;
			layer.rect = rect;
			
			layer.color		= color;
			
			layer.texture 	= Layer.CreateMonoColorTexture( (int)rect.width, (int)rect.height, new Color());
			layer.name = "text " + layer.id;
			layer.texture.name = "txt_layer_" + layer.id;
			return layer;
		}
	}
}
