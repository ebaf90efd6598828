/*
 * Converts JSMatrix3x2 to and from a JSON string of the form matrix(a,b,c,d,e,f), which lists the
 * 2x2 part column by column and the translation last. WriteJson writes that order. ReadJson passes
 * the six parsed numbers to JSMatrix3x2.GetMatrixWithDalneTiaFlashOrder, which puts them back in
 * the same slots, so a value survives a round trip. Both sides use the invariant culture, so a
 * comma is never read as a decimal separator.
 */
using System;
using System.Globalization;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using Newtonsoft.Json;

namespace CYDAVIK.GraphicPlayer.V1.Converter
{
    [JsonConverter(typeof(JSMatrix3x2))]
    public class JSMatrix3x2Converter : JsonConverter
    {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is JSMatrix3x2)
            {
                var matrix = (JSMatrix3x2)value;
                // The argument indexes make the text read m00,m10,m01,m11,m02,m12. For example,
                // m00=1, m01=0, m02=5, m10=0, m11=1, m12=7 becomes matrix(1,0,0,1,5,7).
                var matrixText = string.Format(CultureInfo.InvariantCulture, "matrix({0},{3},{1},{4},{2},{5})", matrix.m00, matrix.m01, matrix.m02, matrix.m10, matrix.m11, matrix.m12);
                writer.WriteValue(matrixText);
            }
            else
            {
                throw new Exception(string.Format("Unexpected value when converting Matrix3x2, got {0}.", value.GetType()));
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) // default value . we wont generate non apply property in animation
            {
                return null;
            }
            else if (reader.TokenType == JsonToken.String)
            {
                var matrixText = reader.Value.ToString();
                // Splitting matrix(1,0,0,1,5,7) gives "matrix", then the six numbers at indexes 1
                // to 6, then an empty trailing entry that is ignored.
                var values = matrixText.Split(new char[] { '(', ',', ')' });
                var culture = CultureInfo.InvariantCulture;
                var matrix = JSMatrix3x2.GetMatrixWithDalneTiaFlashOrder(decimal.Parse(values[1], culture), decimal.Parse(values[2], culture), decimal.Parse(values[3], culture), decimal.Parse(values[4], culture), decimal.Parse(values[5], culture), decimal.Parse(values[6], culture));
                return matrix;
            }
            else
            {
                throw new Exception(string.Format("Unexpected token parsing matrix . Expected \"matrix(m00,m10,m01,m11,m20,m21)\", got {0}.", reader.TokenType));
            }
        }

        public override bool CanConvert(Type objectType)
        {
            var result = (objectType == typeof(JSMatrix3x2));
            return result;
        }
    }
}
