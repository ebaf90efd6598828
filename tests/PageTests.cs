using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Pages.V1;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class PageTests
	{
		[Fact]
		public void APageGetsItsContentAndItsGoToSceneButtonLoadsTheSceneWithParameters()
		{
			App.Start();
			Transmitter.instance.Send(new LoadSceneSC("ToyStore"));
			Player.Frames(10);
			GameObject button = Host.Driver.Find("PetsShop");
			Assert.NotNull(button.GetComponent<GoToSceneWithParamsButtonHandler>());

			Host.Driver.Click(button);
			Player.Frames(10);
			Assert.Equal("PetsShop", App.ActiveScene());
			Assert.Equal("horizontal", SceneLoader.instance.navigateParameters["bar_type"]);
		}
	}
}
