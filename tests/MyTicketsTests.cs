// The My Tickets test: the balance and today's tickets, counting them, the shop links (the hamster and aquarium
// ones to the pets shop) and the back button;
// after a login, the page reached by the app's own scene-load command (the way in belongs to the About Me page).
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using Host;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class MyTicketsTests
	{
		private static string Text(string name)
		{
			return Driver.Find(name).GetComponent<TextMeshProUGUI>().text;
		}

		[Fact]
		public void MyTicketsShowsTheBalanceAndTodaysTicketsCountsThemByFiveAndLeadsToTheShopsAndBack()
		{
			App.LogIn();
			JObject sam = Driver.Server.State.Member("1001");
			Driver.Server.State.Stats(sam)["tickets_today"] = 7;

			Transmitter.instance.Send(new LoadSceneSC("MyTickets"));
			Assert.True(Player.RunUntil(() => GameObject.Find("TicketsLabel") != null && Text("TicketsLabel") == "7", 300), "no My Tickets page");
			Assert.Equal(((int)sam["points"]).ToString(), Text("Tickets"));

			Transform tickets = Driver.Find("TicketArea").transform;
			System.Func<int, bool> shown = n => tickets.childCount == n && tickets.GetChild(n - 1).GetComponentInChildren<TextMeshProUGUI>().text == n.ToString();
			Assert.True(Player.RunUntil(() => shown(7), 300), "today's tickets not shown");
			Player.Frames(5);
			Driver.Click(Driver.Find("Count By (5)"));
			Assert.True(Player.RunUntil(() => shown(5), 300), "not counted by five");
			Assert.True(Player.RunUntil(() => shown(7), 600), "not counted to seven");
			Assert.Equal(7, Driver.Find("TicksArea").GetComponentsInChildren<Transform>().Count(t => t.parent.name.StartsWith("Tally")));

			var loads = App.Record<LoadSceneSC>();
			foreach (string shop in new[] { "HamsterShop", "AquariumShop" })
			{
				Driver.Click(Driver.Find(shop));
				Assert.True(Player.RunUntil(() => App.ActiveScene() == "PetsShop" && !CYDAVIK.Core.V1.Scenes.SceneLoader.instance.IsLoadingProcessActive, 300), "no pets shop from " + shop);
				Transmitter.instance.Send(new LoadSceneSC("MyTickets"));
				Assert.True(Player.RunUntil(() => GameObject.Find("TicketsLabel") != null && Text("TicketsLabel") == "7", 300), "no My Tickets page");
				Player.Frames(5);
			}
			Driver.Click(Driver.Find("BoysClothing"));
			Assert.True(Player.RunUntil(() => loads.Any(l => l.m_scene == "BoysClothing"), 200), "no shop");
			var backs = App.Record<NativeBackButtonPressedSC>();
			Driver.Click(Driver.Find("BackButton"));
			Assert.Single(backs);
		}
	}
}
