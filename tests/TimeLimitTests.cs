// The time-limit test: the daily limit the start's UserTimeLimitController keeps, reported to the server each
// minute of play; the clock overlay and its time-left popup before the limit, the expired popup at the limit, and
// the parent's password before disabling the limit for the child; the adjust-time popup and its confirmation.
using System.Linq;
using CYDAVIK.DalneTia.Popups;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class TimeLimitTests
	{
		[Fact]
		public void UsageIsReportedEachMinuteTheWarningComesBeforeTheLimitAndTheParentDisablesItWithThePassword()
		{
			JObject settings = null, stats = null;
			try
			{
				ShellTests.LogInToAWebPage(() =>
				{
					JObject sam = Driver.Server.State.Member("1001");
					settings = Driver.Server.State.Settings(sam);
					stats = Driver.Server.State.Stats(sam);
					settings["site_time_limit_active"] = true;
					settings["site_time_limit_minutes"] = 1;
					stats["time_used_seconds"] = 0;
				});
				Assert.True(Player.RunUntil(() => ShellTests.Shown("TimeLeftButton"), 300), "no time-left clock");
				Driver.Click(Driver.Find("TimeLeftButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("SectionText"), 100), "no time-left popup");
				Assert.Equal("1 min", ShellTests.Text("SectionText"));
				Assert.Equal("Time left today", ShellTests.Text("title"));
				Driver.Click(Driver.Find("CloseButton"));

				// the expired popup is the app's own on a native page (on a web page the site shows its own)
				Transmitter().Send(new CYDAVIK.Core.Synapse.V1.LoadBlankAndHideWebviewSC());
				int updates = Driver.Server.RequestLog.Count(r => r == "user_update_timer_activity");
				Player.Wait(61f);
				Assert.True(Player.RunUntil(() => ShellTests.Shown("DisableTimeLimitButton"), 300), "no expired popup");
				Assert.Equal(updates + 1, Driver.Server.RequestLog.Count(r => r == "user_update_timer_activity"));
				Assert.Equal(60, (int)stats["time_used_seconds"]);
				Assert.Equal("Time's up!", ShellTests.Text("title"));

				Driver.Type(Driver.Find("PasswordInputField"), "not-it");
				Driver.Click(Driver.Find("DisableTimeLimitButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("ErrorText"), 100), "a wrong password was not refused");
				Assert.Equal("Wrong password. Please try again.", ShellTests.Text("ErrorText"));
				Driver.Type(Driver.Find("PasswordInputField"), "garden42");
				Driver.Click(Driver.Find("DisableTimeLimitButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("YesButton"), 100), "no disable confirmation");
				Assert.Equal("Turn off time limit", ShellTests.Text("title"));
				// a refused request is sent once, and the confirmation stays for the parent to press Yes again
				int sets = Driver.Server.RequestLog.Count(r => r == "parent_set_user_settings");
				App.WithoutServerSessions(() =>
				{
					Driver.Click(Driver.Find("YesButton"));
					Player.Frames(30);
				});
				Assert.Equal(sets + 1, Driver.Server.RequestLog.Count(r => r == "parent_set_user_settings"));
				Assert.True(ShellTests.Shown("YesButton"), "the refusal closed the confirmation");
				Driver.Click(Driver.Find("YesButton"));
				Assert.True(Player.RunUntil(() => !(bool)settings["site_time_limit_active"], 100), "the limit was not disabled");
				Player.Frames(5);
				Assert.False(ShellTests.Shown("TimeLeftButton"));

				// the adjust-time popup (the time-left and expired popups' Adjust button) and its confirmation
				WindowsManager.instance.OpenUserTimeLimitExtendTimePopup();
				Assert.True(Player.RunUntil(() => ShellTests.Shown("SubmitButton"), 100), "no adjust-time popup");
				Assert.Equal("Adjust time limit", ShellTests.Text("title"));
				Driver.Click(Driver.Find("SubmitButton"));
				Assert.True(Player.RunUntil(() => !ShellTests.Shown("SubmitButton") && ShellTests.Shown("title"), 100), "no time-adjusted confirmation");
				Assert.Equal("Time limit adjusted", ShellTests.Text("title"));
			}
			finally
			{
				Assert.NotNull(settings);
				settings["site_time_limit_active"] = false;
				settings["site_time_limit_minutes"] = 30;
				stats["time_used_seconds"] = 0;
				stats["time_extended_minutes"] = 0;
			}
		}

		private static CYDAVIK.Core.Synapse.V1.Transmitter Transmitter()
		{
			return CYDAVIK.Core.Synapse.V1.Transmitter.instance;
		}
	}
}
