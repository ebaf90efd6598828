/*
 * Id-keyed collection of level settings that the model queries by difficulty.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
	public class LevelInfoContainer : SerializableContainer<LevelInfo>
	{
		public LevelInfoContainer()
		{
		}
	}
}
