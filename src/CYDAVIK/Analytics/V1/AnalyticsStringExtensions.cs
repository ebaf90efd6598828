/*
 * Fills the analytics placeholders of a string: <an> app name, <pc> page category, <ps> page
 * section, as the translator currently knows them.
 */
namespace CYDAVIK.Analytics.V1
{
	public static class AnalyticsStringExtensions
	{
		public static string Format(this string text)
		{
			if (string.IsNullOrEmpty(text) || AnalyticsTranslator.instance == null)
			{
				return text;
			}

			return text.Replace(AnalyticsTranslator.APP_NAME_FORMATTER, AnalyticsTranslator.instance.GetAppName())
				.Replace(AnalyticsTranslator.PAGE_CATEGORY_FORMATTER, AnalyticsTranslator.instance.GetPageCategory())
				.Replace(AnalyticsTranslator.PAGE_SECTION_FORMATTER, AnalyticsTranslator.instance.GetPageSection());
		}
	}
}
