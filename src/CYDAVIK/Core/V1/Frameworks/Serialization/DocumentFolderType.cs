namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// The root folder a document path is relative to (see FileSystem.GetPath). WEB_SERVER marks
    /// files that live on the content server and are downloaded into the streaming assets.
    /// </summary>
    public enum DocumentFolderType
    {
        STREAMING_ASSETS,
        PERSISTENT_DATA,
        DATA,
        WEB_SERVER
    }
}
