/*
 * Deserializes sprite JSON by concrete type. JsonCreationConverter.ReadJson buffers the whole
 * object, asks Create for an instance chosen by its "type" field, and then lets the serializer
 * fill that instance's members. "graphic" yields a JSSprite and "spk" a JSSpkSprite; for any other
 * value, Create returns null.
 */
using CYDAVIK.GraphicPlayer.V1.DataModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYDAVIK.GraphicPlayer.V1.Converter
{
    public class JSSpriteConverter : JsonCreationConverter<JSSprite>
    {
        protected override JSSprite Create(System.Type objectType, JObject jsonObject)
        {
            var type = jsonObject["type"].ToString();
            switch (type)
            {
                case "graphic":
                    return new JSSprite();
                case "spk":
                    return new JSSpkSprite();
                default:
                    return null;
            }
        }
    }

    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(System.Type objectType, JObject jsonObject);

        public override bool CanConvert(System.Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            T target = Create(objectType, jsonObject);
            // JObject.Load has already consumed the original reader, so a fresh reader over the
            // buffered object is needed to populate the target.
            serializer.Populate(jsonObject.CreateReader(), target);
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new System.NotSupportedException();
        }
    }
}
