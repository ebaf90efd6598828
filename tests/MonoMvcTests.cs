using System.Collections.Generic;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class HandListener : MonoBehaviour, IMonoListener<SwapHandOC>, IMonoListener<SetLevelDifficultyOC>
	{
		public readonly List<OutputCommand> played = new List<OutputCommand>();

		public float HandleOC(SwapHandOC command)
		{
			played.Add(command);
			return 0f;
		}

		public float HandleOC(SetLevelDifficultyOC command)
		{
			played.Add(command);
			return 0f;
		}
	}

	public class MonoMvcTests
	{
		[Fact]
		public void RunPlaysOutputCommandsOnTheViewAndUndoRedoMoveThroughHistory()
		{
			App.Start();
			GameObject go = new GameObject("View");
			go.AddComponent<View>();
			HandListener listener = go.AddComponent<HandListener>();
			AudioPlayerModel model = AudioPlayerModel.Test_Create();
			model.activeDocument.InitHistory();
			model.activeDocument.levelDifficultiesCount = 3;
			Facade.instance.SetNewModel(model);

			Facade.instance.Run(new SwapHandIC(true));
			Facade.instance.Run(new SetLevelDifficultyIC(2));
			Player.Frames(10);
			Assert.True(((SwapHandOC)listener.played[0]).isLeftHand);
			Assert.IsType<SetLevelDifficultyOC>(listener.played[1]);
			Assert.Equal(2, model.activeDocument.currentLevelDifficulty);
			Assert.Equal(2, model.activeDocument.history.Count);

			int top = model.activeDocument.historyPointer;
			Facade.instance.Run(new UndoIC());
			Assert.Equal(top - 1, model.activeDocument.historyPointer);
			Facade.instance.Run(new RedoIC());
			Assert.Equal(top, model.activeDocument.historyPointer);
			Facade.instance.Release();
		}
	}
}
