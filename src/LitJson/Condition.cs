/*
 * LitJson context conditions: inside an array or object, a property, or a value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
