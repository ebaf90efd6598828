using System.Collections;
using LitJson;

namespace CYDAVIK.Core.V1.Utils
{
    /// <summary>
    /// Reads a value of a LitJson object by key, falling back to a default when the key is missing or
    /// holds no value of that kind.
    /// </summary>
    public static class JsonDataUtil
    {
        private static JsonData GetValue(JsonData aJsonData, string key)
        {
            if (aJsonData == null || !aJsonData.IsObject || !((IDictionary)aJsonData).Contains(key))
            {
                return null;
            }
            return aJsonData[key];
        }

        public static string StringGet(JsonData aJsonData, string key, string defaultValue)
        {
            JsonData value = GetValue(aJsonData, key);
            if (value == null)
            {
                return defaultValue;
            }
            return value.IsString ? (string)value : value.ToJson();
        }

        public static int IntGet(JsonData aJsonData, string key, int defaultValue)
        {
            JsonData value = GetValue(aJsonData, key);
            if (value == null)
            {
                return defaultValue;
            }
            if (value.IsInt)
            {
                return (int)value;
            }

            int result;
            if (value.IsString && int.TryParse((string)value, out result))
            {
                return result;
            }
            return defaultValue;
        }
    }
}
