/*
 * A plural rule that gives the number of forms and each number's form index.
 */
namespace NGettext.Plural
{
    public interface IPluralRule
    {
        int NumPlurals { get; }
        int Evaluate(long number);
    }
}
