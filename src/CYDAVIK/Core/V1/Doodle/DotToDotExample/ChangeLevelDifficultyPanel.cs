using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample
{
	/// <summary>Panel of the example scene that shows the current and the highest level difficulty.</summary>
	public class ChangeLevelDifficultyPanel : MonoBehaviour
	{
		public static ChangeLevelDifficultyPanel instance { get; private set; }

		public int currentLevelDifficulty { get; set; }
		public int maxLevelDifficulty { get; set; }

		void Awake()
		{
			instance = this;
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}
	}
}
