// The language test: the shell's language button in a market with a localized language toggles every text
// to translate on screen from the app's translation catalogs; a parent setting that forbids it shows the notice.
using System.Reflection;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.AppData;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class LanguageTests
	{
		/// <summary>Makes the started app a Chinese-market build (the market and languages its config file names).</summary>
		private static void ChineseMarket(bool chinese)
		{
			typeof(AppData).GetField("m_market", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, chinese ? MarketInfo.CN : MarketInfo.US);
			typeof(AppData).GetField("m_localizedLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, chinese ? Language.zh_CN : Language.en_US);
			TranslationManager.instance.SelectLanguage(Language.en_US, false);
		}

		[Fact]
		public void TheLanguageButtonTranslatesTheScreenAndAParentWhoForbidsItGetsTheNotice()
		{
			JObject settings = null;
			try
			{
				ShellTests.LogInToAWebPage(() => ChineseMarket(true));
				Assert.Equal("Home", ShellTests.Text("HomeButtonLabel"));
				Driver.Click(Driver.Find("LanguageButton"));
				Player.Frames(5);
				Assert.Equal(Language.zh_CN, TranslationManager.instance.currentLanguage);
				Assert.Equal("主页", ShellTests.Text("HomeButtonLabel"));
				Assert.Equal("搜索", ShellTests.Text("SearchButtonLabel"));
				Player.Wait(1f);
				Driver.Click(Driver.Find("LanguageButton"));
				Player.Frames(5);
				Assert.Equal("Home", ShellTests.Text("HomeButtonLabel"));

				ShellTests.LogInToAWebPage(() =>
				{
					ChineseMarket(true);
					settings = Driver.Server.State.Settings(Driver.Server.State.Member("1001"));
					settings["allow_lang_toggle"] = false;
				});
				// the child's settings come with the parent pages' fetch, which the time-limit option makes too
				Driver.Click(Driver.Find("OptionsButton"));
				Driver.Click(Driver.Find("TimeLimitButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("CancelButton"), 100), "no password popup");
				Driver.Click(Driver.Find("CancelButton"));
				Player.Wait(1f);
				Driver.Click(Driver.Find("LanguageButton"));
				Assert.True(Player.RunUntil(() => ShellTests.Shown("ParentSettingsButton"), 100), "no language notice");
				Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage);
				Assert.Equal("Home", ShellTests.Text("HomeButtonLabel"));
			}
			finally
			{
				if (settings != null)
				{
					settings["allow_lang_toggle"] = true;
				}
				ChineseMarket(false);
			}
		}
	}
}
