/*
 * Stores the preferred canvas scale direction taken from the "bar_type" parameter of a LoadSceneSC
 * command, for CanvasScaleDirectionModifier to read through Find.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.UI
{
	public class CanvasScaleDirection : MonoBehaviour, ISynapseListener<LoadSceneSC>
	{
		private CanvasScaler m_scaler;
		public enum CanvasScaleDirectionEnum
		{
			DEFAULT,
			HORIZONTAL,
			VERTICAL
		}

		private CanvasScaleDirectionEnum m_direction;
		public CanvasScaleDirectionEnum direction { get { return m_direction; } }

		public static CanvasScaleDirection Find()
		{
            CanvasScaleDirection found = FindObjectOfType<CanvasScaleDirection>();
			return found;
		}

		/// <summary>
		/// Only "vertical" and "horizontal" are recognised and any other value sets DEFAULT, while
		/// a command with no parameters or no such key leaves the direction unchanged.
		/// </summary>
		public void HandleSC(LoadSceneSC command)
		{
			if(command.m_parameters != null)
			{
				if(command.m_parameters.ContainsKey("bar_type"))
				{
					string directionStr = command.m_parameters["bar_type"];
					switch(directionStr)
					{
						case "vertical":
							m_direction = CanvasScaleDirectionEnum.VERTICAL;
							break;
						case "horizontal":
							m_direction = CanvasScaleDirectionEnum.HORIZONTAL;
							break;
						default:
							m_direction = CanvasScaleDirectionEnum.DEFAULT;
							break;
					}
				}
			}
		}
	}
}
