/*
 * Holds a set of FileInfo entries and answers whether a remote file is already known and whether
 * it has changed. Two entries are the same file when their document name, file name, model name
 * and subfolder are equal. Folder type and hash play no part in that match. Test_CreateTest uses
 * Facade.currentFolderNameABtesting as the subfolder, so its entries follow the A/B version chosen
 * in ABSwitcherPanel.
 */
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
  public class FileInfoContainer : SerializableContainer<FileInfo>
  {
    public FileInfoContainer()
    {
    }

    public static FileInfoContainer Test_CreateTest()
    {
      FileInfoContainer fileInfoContainer = new FileInfoContainer();
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "configexamplemodel", Facade.currentFolderNameABtesting, "model", "main.json"));
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "dottodotmodel", Facade.currentFolderNameABtesting, "model", "main.json"));
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "dottodotmodel", Facade.currentFolderNameABtesting, "doc_1", "main.json"));
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "drawingmodel", Facade.currentFolderNameABtesting, "model", "main.json"));
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "paintbymodel", Facade.currentFolderNameABtesting, "model", "main.json"));
      fileInfoContainer.Add(new FileInfo(DocumentFolderType.WEB_SERVER, "paintbymodel", Facade.currentFolderNameABtesting, "doc_1", "main.json"));
      return fileInfoContainer;
    }

    public bool DoesSameFileExist(FileInfo remoteFileInfo)
    {
      // A linear scan over the values of the base container; the first entry that matches decides
      // the answer.
      foreach (FileInfo fileInfo in this.children.Values)
      {
        if (remoteFileInfo.documentName == fileInfo.documentName && remoteFileInfo.fileName == fileInfo.fileName && (remoteFileInfo.modelName == fileInfo.modelName && remoteFileInfo.subFolderName == fileInfo.subFolderName))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true when no entry matches, or when the matching entry's hash differs.
    /// </summary>
    public bool DoesSameFileNeedToBeUpdated(FileInfo remoteFileInfo)
    {
      foreach (FileInfo fileInfo in this.children.Values)
      {
        if (remoteFileInfo.documentName == fileInfo.documentName && remoteFileInfo.fileName == fileInfo.fileName && (remoteFileInfo.modelName == fileInfo.modelName && remoteFileInfo.subFolderName == fileInfo.subFolderName))
          return !this.IsByteArraySame(remoteFileInfo.hashValue, fileInfo.hashValue);
      }
      // A file not seen locally counts as needing an update.
      return true;
    }

    private bool IsByteArraySame(byte[] arr1, byte[] arr2)
    {
      // A null hash on either side counts as different, so an entry with no stored hash is always
      // reported as needing an update.
      if (arr1 == null || arr2 == null || arr1.Length != arr2.Length)
        return false;
      for (int index = 0; index < arr1.Length; ++index)
      {
        if (arr1[index] != arr2[index])
          return false;
      }
      return true;
    }
  }
}
