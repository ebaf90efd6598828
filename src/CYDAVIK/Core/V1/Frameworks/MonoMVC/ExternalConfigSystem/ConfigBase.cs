/*
 * Stores a named config as JSON under "Config/<name>.json" in the DATA folder through
 * FileSystem.instance. It can also overlay values from an optional "Config/<name>.debug.json".
 * Subclasses override Initialize for defaults and JsonExportWork and JsonImport for their own
 * keys, and call the base methods to keep "name". JsonImportDebugOnly is empty here, so the debug
 * file has an effect only when a subclass overrides it. Set name before ConfigLoad or ConfigSave,
 * because it picks the file path.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.Core.V1.Utils;
using LitJson;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ExternalConfigSystem
{
  public class ConfigBase : ISerializableExplicitly
  {
    private const string CONFIG_NAME = "config";
    public const string EXTENSION = ".json";
    public const string EXTENSION_DEBUG = ".debug.json";
    public const string PATH_RELATIVE = "Config/";
    private const string JSON_KEY_NAME = "name";
    private string m_name;

    public ConfigBase()
    {
      // Initialize is virtual, so a subclass override runs here, before the subclass constructor
      // body and its field initializers' effects are visible to that body.
      this.Initialize();
    }

    public string name
    {
      get
      {
        return this.m_name;
      }
      set
      {
        this.m_name = value;
      }
    }

    public virtual void Initialize()
    {
      this.m_name = "config";
    }

    public virtual void JsonExportWork(JsonData aJsonData)
    {
      aJsonData["name"] = (JsonData) this.m_name;
    }

    /// <summary>
    /// Builds a fresh JsonData and lets JsonExportWork, including subclass overrides, write keys
    /// into it.
    /// </summary>
    public virtual JsonData JsonExport()
    {
      JsonData aJsonData = new JsonData();
      this.JsonExportWork(aJsonData);
      return aJsonData;
    }

    public virtual void JsonImport(JsonData aJsonData)
    {
      // The current name is passed as the fallback argument.
      this.m_name = JsonDataUtil.StringGet(aJsonData, "name", this.m_name);
    }

    public virtual void JsonImportDebugOnly(JsonData aJsonData)
    {
    }

    /// <summary>
    /// The file name comes from the current name, so renaming and saving writes a new file and
    /// leaves the old one in place.
    /// </summary>
    public void ConfigSave()
    {
      JsonData jsonData = this.JsonExport();
      FileSystem.instance.SaveFile(DocumentFolderType.DATA, "Config/" + this.m_name + ".json", jsonData.ToJson(), false);
    }

    public void ConfigLoad()
    {
      string basePath = "Config/" + this.m_name;
      string configPath = basePath + ".json";
      if (FileSystem.instance.IsFileExist(DocumentFolderType.DATA, configPath))
      {
        string fileContent = FileSystem.instance.GetFileContent(DocumentFolderType.DATA, configPath);
        // An empty file is skipped, and the object keeps its current values.
        if (0 < fileContent.Length)
        {
          try
          {
            this.JsonImport(JsonMapper.ToObject(fileContent));
          }
          catch (Exception ex)
          {
            // Parse or import errors are only logged. Fields set before the exception keep their
            // new values, and loading goes on to the debug file.
            Debug.Log("Config File: " + configPath + " is malformed.");
          }
        }
      }
      // The debug file is read after the main one, so its values override the main file's for any
      // keys that both set.
      string debugConfigPath = basePath + ".debug.json";
      if (!FileSystem.instance.IsFileExist(DocumentFolderType.DATA, debugConfigPath))
        return;
      string debugFileContent = FileSystem.instance.GetFileContent(DocumentFolderType.DATA, debugConfigPath);
      if (0 >= debugFileContent.Length)
        return;
      try
      {
        this.JsonImportDebugOnly(JsonMapper.ToObject(debugFileContent));
      }
      catch (Exception ex)
      {
        Debug.Log("Config File: " + debugConfigPath + " is malformed.");
      }
    }
  }
}
