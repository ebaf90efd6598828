/*
 * Answers which market the app serves and which language it shows, from AppData (market, default
 * and localized language of the config) and TranslationManager (the language currently shown, for
 * the app and for the parent dashboard). The strings are the locale names ("en-US", "zh-CN") and
 * the native folder names ("en", "zhs") that asset paths and server keys use.
 */
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.AppData;

namespace CYDAVIK.Core.V1.Utils
{
	public static class MarketAndLanguage
	{
		public static MarketInfo GetMarketInfo()
		{
			return AppData.AppData.Market;
		}

		public static MarketLocation GetMarketLocation()
		{
			return AppData.AppData.Market == MarketInfo.US ? MarketLocation.US : MarketLocation.INTERNATIONAL;
		}

		/// <summary>
		/// The language the app shows now.
		/// </summary>
		public static Language GetLanguage()
		{
			return TranslationManager.instance.currentLanguage;
		}

		/// <summary>
		/// The language the market localizes into.
		/// </summary>
		public static Language GetLocalizationLanguage()
		{
			return AppData.AppData.LocalizedLanguage;
		}

		public static Language GetParentLanguage()
		{
			return TranslationManager.instance.currentLanguage_parent_dashboard;
		}

		public static string GetLanguageString()
		{
			return ToLocaleString(GetLanguage());
		}

		public static string GetDefaultLanguageString()
		{
			return ToLocaleString(AppData.AppData.DefaultLanguage);
		}

		public static string GetLocalizationLanguageString()
		{
			return ToLocaleString(GetLocalizationLanguage());
		}

		public static string GetLocalizedLanguageNative()
		{
			string native;
			return LanguageToNative.mapping.TryGetValue(GetLocalizationLanguage(), out native) ? native : LanguageToNative.mapping[Language.en_US];
		}

		public static void Initialize(out MarketLocation location, out Language language)
		{
			location = GetMarketLocation();
			language = GetLanguage();
		}

		private static string ToLocaleString(Language language)
		{
			string locale;
			return LanguageToString.languageToString.TryGetValue(language, out locale) ? locale : language.ToString();
		}
	}
}
