/*
 * Delegates that convert an input value, untyped or typed, into another value.
 */
namespace LitJson
{
    // Importer delegate
    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

}
