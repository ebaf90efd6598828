/*
 * Reads and writes the files of model documents and configs, by a path relative to one of the
 * document root folders (DocumentFolderType): text files, raw bytes, directories, and textures
 * stored as PNG files named after the texture inside a document folder.
 */
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class FileSystem
    {
        private const string TEXTURE_EXTENSION = ".png";
        private const char TEXTURE_LIST_SEPARATOR = ',';

        private static FileSystem m_instance;

        public static FileSystem instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new FileSystem();
                }
                return m_instance;
            }
        }

        public string GetPath(DocumentFolderType documentFolderType)
        {
            switch (documentFolderType)
            {
                case DocumentFolderType.STREAMING_ASSETS:
                case DocumentFolderType.WEB_SERVER:
                    return Application.streamingAssetsPath;
                case DocumentFolderType.PERSISTENT_DATA:
                    return Application.persistentDataPath;
                default:
                    return Application.dataPath;
            }
        }

        private string GetFullPath(DocumentFolderType documentFolderType, params string[] relativeParts)
        {
            string path = GetPath(documentFolderType);
            foreach (string part in relativeParts)
            {
                path = Path.Combine(path, part);
            }
            return path;
        }

        /// <summary>
        /// Content of the file at the path made of the given parts under the folder; null (and an error
        /// in the log) when it does not exist.
        /// </summary>
        public string GetFileContent(DocumentFolderType documentFolderType, params string[] relativeParts)
        {
            return GetFileContent(GetFullPath(documentFolderType, relativeParts));
        }

        public string GetFileContent(string fullPath)
        {
            if (!File.Exists(fullPath))
            {
                Debug.LogError("FileSystem: file not found " + fullPath);
                return null;
            }
            return File.ReadAllText(fullPath);
        }

        public bool IsFileExist(DocumentFolderType documentFolderType, string relativePath)
        {
            return File.Exists(GetFullPath(documentFolderType, relativePath));
        }

        public void SaveFile(DocumentFolderType documentFolderType, string relativePath, string content, bool append)
        {
            string fullPath = PrepareFileToWrite(documentFolderType, relativePath);
            if (append)
            {
                File.AppendAllText(fullPath, content);
            }
            else
            {
                File.WriteAllText(fullPath, content);
            }
        }

        public void SaveBytesToFile(DocumentFolderType documentFolderType, string relativePath, byte[] bytes, bool append)
        {
            string fullPath = PrepareFileToWrite(documentFolderType, relativePath);
            using (var stream = new FileStream(fullPath, append ? FileMode.Append : FileMode.Create))
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private string PrepareFileToWrite(DocumentFolderType documentFolderType, string relativePath)
        {
            string fullPath = GetFullPath(documentFolderType, relativePath);
            string directory = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return fullPath;
        }

        public bool IsDirectoryExists(DocumentFolderType documentFolderType, string relativePath)
        {
            return Directory.Exists(GetFullPath(documentFolderType, relativePath));
        }

        public void CreateDirectory(DocumentFolderType documentFolderType, string relativePath)
        {
            Directory.CreateDirectory(GetFullPath(documentFolderType, relativePath));
        }

        /// <summary>
        /// Deletes the files and sub-folders inside the folder and keeps the folder itself.
        /// </summary>
        public void ClearDir(DocumentFolderType documentFolderType, string relativePath)
        {
            var directory = new DirectoryInfo(GetFullPath(documentFolderType, relativePath));
            foreach (var file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (var subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Paths, relative to the folder root, of the files directly inside the given directory.
        /// </summary>
        public List<string> GetFileNamesInDirectory(DocumentFolderType documentFolderType, string relativePath)
        {
            var result = new List<string>();
            string fullPath = GetFullPath(documentFolderType, relativePath);
            if (!Directory.Exists(fullPath))
            {
                Debug.LogError("FileSystem: directory not found " + fullPath);
                return result;
            }

            var names = new List<string>(Directory.GetFiles(fullPath));
            names.Sort();
            foreach (string name in names)
            {
                result.Add(Path.Combine(relativePath, Path.GetFileName(name)));
            }
            return result;
        }

        private static string GetTextureFileName(string textureName)
        {
            return Path.HasExtension(textureName) ? textureName : textureName + TEXTURE_EXTENSION;
        }

        /// <summary>
        /// The texture saved under the given name in the document folder, or null when there is none.
        /// </summary>
        public Texture2D LoadTextureForCurrentDocument(DocumentFolderType documentFolderType, string documentPath, string textureName)
        {
            string fullPath = GetFullPath(documentFolderType, documentPath, GetTextureFileName(textureName));
            if (!File.Exists(fullPath))
            {
                Debug.LogError("FileSystem: texture not found " + fullPath);
                return null;
            }

            var texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(fullPath));
            texture.name = Path.GetFileNameWithoutExtension(textureName);
            return texture;
        }

        /// <summary>
        /// The textures named in a comma separated list, as written by SaveTextureListToCurrentDocument.
        /// </summary>
        public List<Texture2D> LoadTextureListForCurrentDocument(DocumentFolderType documentFolderType, string documentPath, string textureNames)
        {
            var result = new List<Texture2D>();
            if (string.IsNullOrEmpty(textureNames))
            {
                return result;
            }

            foreach (string name in textureNames.Split(TEXTURE_LIST_SEPARATOR))
            {
                string textureName = name.Trim().Trim('"');
                if (textureName.Length == 0)
                {
                    continue;
                }

                Texture2D texture = LoadTextureForCurrentDocument(documentFolderType, documentPath, textureName);
                if (texture != null)
                {
                    result.Add(texture);
                }
            }
            return result;
        }

        public void SaveTextureToCurrentDocument(Texture2D texture, DocumentFolderType documentFolderType, string documentPath, string textureName)
        {
            string relativePath = Path.Combine(documentPath, GetTextureFileName(textureName));
            SaveBytesToFile(documentFolderType, relativePath, texture.EncodeToPNG(), false);
        }

        /// <summary>
        /// Saves every texture of the list in the document folder (an unnamed one is named after its
        /// position) and returns their names as a comma separated list.
        /// </summary>
        public string SaveTextureListToCurrentDocument(List<Texture2D> textures, DocumentFolderType documentFolderType, string documentPath)
        {
            var names = new List<string>();
            for (int i = 0; i < textures.Count; i++)
            {
                Texture2D texture = textures[i];
                if (texture == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(texture.name))
                {
                    texture.name = "texture_" + i;
                }

                SaveTextureToCurrentDocument(texture, documentFolderType, documentPath, texture.name);
                names.Add(texture.name);
            }
            return string.Join(TEXTURE_LIST_SEPARATOR.ToString(), names.ToArray());
        }
    }
}
