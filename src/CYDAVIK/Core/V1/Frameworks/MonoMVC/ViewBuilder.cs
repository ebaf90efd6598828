/*
 * Base document builder reacting to two commands. A difficulty change clears layers through Facade
 * with ClearLayerIC(-1), and StartActivityOC passes the activity's document to the virtual
 * BuildNewDocument that subclasses override.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class ViewBuilder : MonoBehaviour
		, IMonoListener<SetLevelDifficultyOC>
		, IMonoListener<StartActivityOC>
	{
		#region IListener Interface

		public virtual void BuildNewDocument(Document docBase) { 
			Debug.Log ("ViewBuilder BuildNewDocument");
		}

		public virtual void OnLevelDifficultyChanged(int levelDifficulty) { 
			Debug.LogError ("ViewBuilder SetLevelDifficultyOC");
		}

		#endregion

		public virtual float HandleOC(SetLevelDifficultyOC command) {
			Facade.instance.Run (new ClearLayerIC (-1));		
			return 0;
		}

		public virtual float HandleOC(StartActivityOC command) {
			BuildNewDocument (command.document);
			return 0;
		}
		
	}
}
