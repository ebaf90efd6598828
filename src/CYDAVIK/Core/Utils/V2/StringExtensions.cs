using System.Text;

namespace CYDAVIK.Core.Utils.V2
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text in double quotes.
        /// </summary>
        public static string Quoted(this string text)
        {
            return "\"" + text + "\"";
        }

        /// <summary>
        /// Puts the builder's text in square brackets (the builder itself is changed) and returns it.
        /// </summary>
        public static StringBuilder SquareBracketed(this StringBuilder builder)
        {
            builder.Insert(0, '[');
            builder.Append(']');
            return builder;
        }
    }
}
