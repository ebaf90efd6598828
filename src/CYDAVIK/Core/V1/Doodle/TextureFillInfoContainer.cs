/*
 * Id-keyed collection of TextureFillInfo entries with no behaviour beyond its base.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
namespace CYDAVIK.Core.V1.Doodle{
	public class TextureFillInfoContainer : SerializableContainer<TextureFillInfo>
	{

		public TextureFillInfoContainer () : base ()	{}
	}
}
