using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class PopupTests
	{
		private static Window[] Open()
		{
			return WindowsManager.instance.GetComponentsInChildren<Window>();
		}

		private static Window Show(string message, string title, System.Action<string> callback = null)
		{
			Transmitter.instance.Send(new ShowMessageSC(message, title, "Popup_Generic2button", callback, new List<string> { "No", "Yes" }));
			Player.Frames(3);
			return Open().Last();
		}

		private static string Text(Window window, string child)
		{
			return window.transform.Find("Content/UIPanel/" + child).GetComponent<TMPro.TMP_Text>().text;
		}

		[Fact]
		public void AWindowShowsItsTextsAndAButtonCallsBackAndClosesIt()
		{
			App.Start();
			string pressed = null;
			Window window = Show("Are you sure?", "Leave", b => pressed = b);
			Assert.Equal("Leave", Text(window, "title"));
			Assert.Equal("Are you sure?", Text(window, "message"));
			Assert.Equal("Yes", Text(window, "CTAButtonRight/label_1"));

			Host.Driver.Click(window.transform.Find("Content/UIPanel/CTAButtonRight").gameObject);
			Player.Frames(3);
			Assert.Equal("CTAButtonRight", pressed);
			Assert.Empty(Open());
		}

		[Fact]
		public void TheSameWindowTwiceIsRefused()
		{
			App.Start();
			Show("Once", "Only");
			Show("Once", "Only");
			Assert.Single(Open());
		}

		[Fact]
		public void HideAllClosesAllButTheExceptedOne()
		{
			App.Start();
			Show("first", "A");
			Window kept = Show("second", "B");
			Show("third", "C");
			Transmitter.instance.Send(new HideAllMessageWindowsSC(kept));
			Player.Frames(2);
			Assert.Equal(new[] { kept }, Open());
		}

		[Fact]
		public void TheBackButtonClosesTheTopWindowFirst()
		{
			App.Start();
			string scene = App.ActiveScene();
			Window below = Show("below", "A");
			Show("top", "B");
			Transmitter.instance.Send(new NativeBackButtonPressedSC());
			Player.Frames(3);
			Assert.Equal(new[] { below }, Open());
			Assert.Equal(scene, App.ActiveScene());
		}
	}
}
