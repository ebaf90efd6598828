using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
	public static class ImageExtensions
	{
		/// <summary>Shows the whole texture in the image, through a sprite made on it (writes to the texture show).</summary>
		public static void SetTexture(this Image image, Texture2D texture)
		{
			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f);
			sprite.name = texture.name;
			image.sprite = sprite;
		}
	}
}
