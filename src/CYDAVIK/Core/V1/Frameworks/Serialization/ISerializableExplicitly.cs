using LitJson;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// An object that writes itself to and reads itself from LitJson data (the external config files).
    /// </summary>
    public interface ISerializableExplicitly
    {
        JsonData JsonExport();

        void JsonImport(JsonData aJsonData);
    }
}
