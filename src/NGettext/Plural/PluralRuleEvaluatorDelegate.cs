/*
 * Maps a number to the index of its plural form.
 */
namespace NGettext.Plural
{
    public delegate int PluralRuleEvaluatorDelegate(long number);
}
