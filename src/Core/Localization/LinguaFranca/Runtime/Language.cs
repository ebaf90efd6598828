/*
 * Locale choices plus key; COUNT equals 10, the number of members before it, key included.
 */
namespace Core.Localization.LinguaFranca.Runtime
{
	public enum Language
    {
        key,
		en_US,
		es_ES,
		fr_FR,
		de_DE,
		ja_JP,
		ko_KR,
		ru_RU,
		zh_CN,
		zh_TW,

		COUNT, //number of known languages. Put new ones ABOVE COUNT, else you break the bookkeeping.
    }
}
