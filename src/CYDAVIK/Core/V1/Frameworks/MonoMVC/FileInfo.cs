/*
 * Describes one stored document by its folder type, model, subfolder, document and file name. It
 * also holds a content hash used for change detection. ToString writes, for example, "FileInfo:
 * WEB_SERVER/drawingmodel/initialdocs_a/model/main.json".
 */
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  public class FileInfo : SerializableObject
  {
    public DocumentFolderType documentFolderType { get; set; }

    public string modelName { get; set; }

    public string subFolderName { get; set; }

    public string documentName { get; set; }

    public string fileName { get; set; }

    public byte[] hashValue { get; set; }

    /// <summary>
    /// The parameterless form sets only fileName to "main.json" and leaves the other fields at
    /// their defaults.
    /// </summary>
    public FileInfo()
    {
      this.fileName = "main.json";
    }

    public FileInfo(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, string fileName = "main.json")
    {
      this.documentFolderType = documentFolderType;
      this.modelName = modelName;
      this.subFolderName = subFolderName;
      this.documentName = documentName;
      this.fileName = fileName;
    }

    public override string ToString()
    {
      return string.Format("{0}: {1}/{2}/{3}/{4}/{5}", this.GetType().Name, this.documentFolderType, this.modelName, this.subFolderName, this.documentName, this.fileName);
    }
  }
}
