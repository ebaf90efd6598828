/*
 * Modal subclass that only adds the prefab name "Modal" as a constant.
 */
using UnityEngine;
using CYDAVIK.Core.V1.UI;

using CYDAVIK.UI.V1;

namespace CYDAVIK.Puzzles.V1.UI 
{
	public class BasicModal : CYDAVIK.Core.V1.UI.Modal
	{
		public static readonly string PREFAB_NAME = "Modal";
	}

}
