/*
 * The server writes an empty object as an empty array ("[]"). This converter reads such a value
 * as the default of T (null for a class) and anything else as T. Its users import only the
 * Newtonsoft namespaces, hence the namespace.
 */
using System;

namespace Newtonsoft.Json.Converters
{
    public class ObjectOrEmptyArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return default(T);
            }

            if (reader.TokenType == JsonToken.StartArray)
            {
                Linq.JArray array = Linq.JArray.Load(reader);
                if (array.Count == 0)
                {
                    return default(T);
                }

                return array.ToObject<T>(serializer);
            }

            return serializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value, typeof(T));
        }
    }
}
