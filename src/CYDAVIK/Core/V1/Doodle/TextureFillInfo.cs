/*
 * Record pairing a fill texture with its FillingTextureRotation under an id, for storage in
 * TextureFillInfoContainer.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{
	public class TextureFillInfo : SerializableObject
	{
		public TextureFillInfo(){
		}
		public TextureFillInfo(int id, FillingTextureRotation rotation, Texture2D texture){
			this.id 		= id;
			this.texture 	= texture;
			this.rotation 	= rotation;
		}
		public Texture2D texture				{ get; set; }
		public FillingTextureRotation rotation	{ get; set; }
	}
}
