using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
	/// <summary>
	/// Animated sprite data.
	/// </summary>
	public class AnimatedSpriteData  {

		/// <summary>
		/// The sprite data.
		/// </summary>
		public SpriteData SpriteData ;

		/// <summary>
		/// The TRS matrix of this Sprite.
		/// </summary>
		public Matrix4x4 TRSMatrix ;

        public Material Material { get { return this.SpriteData.Material; } }
        public Mesh Mesh { get { return this.SpriteData.Mesh; } }
	}
}
