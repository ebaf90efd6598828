using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A layer got a new texture (and rect); the layer view shows it. Listeners clear the drawing
	/// surface and the like.
	/// </summary>
	public class UpdateLayerTextureOC : OutputCommand
	{
		public UpdateLayerTextureOC()
		{
		}

		public UpdateLayerTextureOC(int layerId, Texture2D texture, Rect rect, Rect textureRect, int tick = 0) : base(tick)
		{
			this.layerId = layerId;
			this.texture = texture;
			this.rect = rect;
			this.textureRect = textureRect;
		}

		public int layerId { get; set; }
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
		public Rect textureRect { get; set; }

		protected override float Execute(View view)
		{
			if (LayerViewSet.instance != null) {
				LayerView layerView = LayerViewSet.instance.GetLayerViewById(layerId);
				if (layerView != null) {
					layerView.SetTextureRect(textureRect);
					layerView.SetTexture(texture);
					layerView.SetRect(rect);
				}
			}
			return 0;
		}
	}
}
