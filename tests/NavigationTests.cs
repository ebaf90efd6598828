using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class NavigationTests
	{
		private static void Load(LoadSceneSC command)
		{
			Transmitter.instance.Send(command);
			Player.Frames(5);
		}

		[Fact]
		public void SceneNameMappedNameAndWebPathEachLoadTheirTarget()
		{
			App.Start();
			var webLoads = App.Record<LoadWebviewSceneSC>();

			Load(new LoadSceneSC("ToyStore"));
			Assert.Equal("ToyStore", App.ActiveScene());

			Load(new LoadSceneSC("PetsShopLanding"));
			Assert.Equal("PetsShop", App.ActiveScene());
			Assert.Equal("horizontal", SceneLoader.instance.navigateParameters["bar_type"]);

			Load(new LoadSceneSC("Search"));
			Assert.Equal("/html5/abc/search", Assert.Single(webLoads).sceneName);
		}

		[Fact]
		public void BackGoesToThePreviousSceneWithItsParametersAndReportsAnEmptyStack()
		{
			App.Start();
			// Back is allowed once the user has reached the go-to location that the login gave.
			UserDataManager.instance.UpdateUserDataModel(new UserDataModel { m_goTo = "PetsShopLanding" });
			Load(new LoadSceneSC("PetsShopLanding"));
			Load(new LoadSceneSC("ToyStore"));
			var empty = App.Record<ActionStackIsEmptySC>();

			Transmitter.instance.Send(new NativeBackButtonPressedSC());
			Player.Frames(5);
			Assert.Equal("PetsShop", App.ActiveScene());
			Assert.Equal("horizontal", SceneLoader.instance.navigateParameters["bar_type"]);

			for (int i = 0; i < 4 && empty.Count == 0; i++)
			{
				Transmitter.instance.Send(new NativeBackButtonPressedSC());
				Player.Frames(5);
			}
			Assert.NotEmpty(empty);
		}

		[Fact]
		public void ASecondLoadWhileOneIsActiveIsRefused()
		{
			App.Start();
			Load(new LoadSceneSC("ToyStore"));
			Transmitter.instance.Send(new LoadSceneSC("PetsShop"));
			Transmitter.instance.Send(new LoadSceneSC("ToyStore"));
			Player.Frames(5);
			Assert.Equal("PetsShop", App.ActiveScene());
		}
	}
}
