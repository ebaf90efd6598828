/*
 * Settings of one puzzle level; each puzzle kind adds its own (JigsawLevel, CutoutLevel).
 */
using System;

namespace CYDAVIK.Puzzles.V1
{
	[Serializable]
	public class Level
	{
	}
}
