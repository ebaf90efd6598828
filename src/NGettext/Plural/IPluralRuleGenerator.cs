/*
 * Builds a plural rule for a culture, used to choose between singular and plural forms.
 */
using System.Globalization;

namespace NGettext.Plural
{
    public interface IPluralRuleGenerator
    {
        /// <summary>
        /// Create a new plural rule for the specified cultureInfo
        /// </summary>
        IPluralRule CreateRule(CultureInfo cultureInfo);
    }
}
