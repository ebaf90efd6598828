/*
 * Refreshes local copies of listed files in the streaming-assets folder, saving each one under
 * modelName/subFolderName/documentName/fileName. The two UpdateAll methods first request a
 * main.json listing. In its callback they read a FileInfoContainer from streaming assets and make
 * one request per entry, for bytes or for text. UpdateConfigFilesIfHashChanged works from a given
 * remote container instead and requests only the entries the local container marks as needing an
 * update. Each entry path must pass IsPathInsideBase, and every per-file callback feeds shared
 * counters into ReportFileDone.
 */
using System.IO;
using UnityEngine;
using CYDAVIK.Error.V1;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.AppSession.V1;
using UnityEngine.SceneManagement;
using FileInfo = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileInfo;

namespace CYDAVIK.WebServices.V1.Network
{
    public class FilesNetworkModule
    {
        public FilesNetworkModule instance;

        public static void UpdateOneByteFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<byte[]> externalCallback, Action<string> externalCallbackFail)
        {
        }

        public static void UpdateOneConfigFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<string> externalCallback, Action<string> externalCallbackFail)
        {
        }

        /// <summary>
        /// Nothing is counted until the listing request calls back. failCallback is only handed to
        /// that listing request; per-file failures are counted rather than forwarded.
        /// </summary>
        public static void UpdateAllConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            Action<string> externalCallback = (string loadedText) =>
            {
                //download all files into a folder variety
                string assetsJsonString = string.Empty;
                // The entry list comes from the container stored under
                // fileinfocontainer/initialdocs/model in streaming assets.
                FileInfoContainer assetsJsonOnServer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS, "fileinfocontainer", "initialdocs", "model", out assetsJsonString, typeof(FileInfoContainer)) as FileInfoContainer;

                // These locals are captured by every callback below, so all callbacks update the
                // same totals. ReportFileDone receives their values as they stand at the moment of
                // each call.
                int fileLoadedOK = 0;
                int fileLoadedFail = 0;
                int fileCount = assetsJsonOnServer.children.Values.Count;
                
                // A rejected path and a failed request both end here, so a rejected entry still
                // counts toward fileCount and completion can still be reached.
                Action<string> onConfigFail = (string loadedText3) =>
                {
                    ++fileLoadedFail;
                    ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
                };

                foreach (FileInfo info2 in assetsJsonOnServer.children.Values)
                {
                    FileInfo info = info2;
                    // Path.Combine drops the earlier parts when a later part is rooted, so a
                    // rooted fileName produces a rooted path that the check below rejects.
                    string statsFile = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                    if (!IsPathInsideBase(statsFile))
                    {
                        onConfigFail(statsFile);
                        continue;
                    }

                    Debug.Log("Send request for file = " + info);

                    Action<byte[]> onBytesSaveToLocalFileSystem = (byte[] loadedBytes2) =>
                    {
                        FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, statsFile, loadedBytes2, false);
                        
                        // The entry is counted only after the save call returns, so progress never
                        // runs ahead of what has been written.
                        ++fileLoadedOK;
                        ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
                    };

                    UpdateOneByteFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName, onBytesSaveToLocalFileSystem, onConfigFail);
                }

                // With an empty listing no callback ever reaches ReportFileDone, so completion is
                // signalled here with Point(0, 0).
                if (fileCount == 0 && compliteCallback != null)
                {
                    compliteCallback(new Point(fileLoadedFail, fileCount));
                }
            };

        
            
            UpdateOneConfigFileFromServer("fileinfocontainer", "initialdocs", "model", "main.json", externalCallback, failCallback);


        }

        /// <summary>
        /// Follows the same flow as UpdateAllConfigFiles, but each entry uses the text request and
        /// is stored as a string through SaveFile.
        /// </summary>
        public static void UpdateAllTextConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            Action<string> externalCallback = (string loadedText) =>
            {
                //download all files into a folder variety
                string assetsJsonString = string.Empty;
                FileInfoContainer assetsJsonOnServer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS, "fileinfocontainer", "initialdocs", "model", out assetsJsonString, typeof(FileInfoContainer)) as FileInfoContainer;

                int fileLoadedOK = 0;
                int fileLoadedFail = 0;
                int fileCount = assetsJsonOnServer.children.Values.Count;

                Action<string> onConfigFail = (string loadedText3) =>
                {
                    ++fileLoadedFail;
                    ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
                };

                foreach (FileInfo info2 in assetsJsonOnServer.children.Values)
                {
                    FileInfo info = info2;
                    string statsFile = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                    if (!IsPathInsideBase(statsFile))
                    {
                        onConfigFail(statsFile);
                        continue;
                    }

                    Debug.Log("Send request for file = " + info);

                    Action<string> onConfigSaveToLocalFileSystem = (string loadedText2) =>
                    {
                        FileSystem.instance.SaveFile(DocumentFolderType.STREAMING_ASSETS, statsFile, loadedText2, false);

                        ++fileLoadedOK;
                        ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
                    };

                    UpdateOneConfigFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName, onConfigSaveToLocalFileSystem, onConfigFail);
                }

                if (fileCount == 0 && compliteCallback != null)
                {
                    compliteCallback(new Point(fileLoadedFail, fileCount));
                }
            };



            UpdateOneConfigFileFromServer("fileinfocontainer", "initialdocs", "model", "main.json", externalCallback, failCallback);


        }

        /// <summary>
        /// Example: with three remote entries where the unchanged one comes first and both changed
        /// saves succeed, the unchanged entry counts at once without a progress report. Progress
        /// then reports (2,3) and (3,3), and completion fires with Point(0, 3).
        /// </summary>
        public static void UpdateConfigFilesIfHashChanged(FileInfoContainer localFileInfoContainer, FileInfoContainer remoteFileInfoContainer, Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            int fileLoadedOK = 0;
            int fileLoadedFail = 0;
            int fileCount = remoteFileInfoContainer.children.Values.Count;

            Action<string> onConfigFail = (string loadedText3) =>
            {
                ++fileLoadedFail;
                ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
            };

            foreach (FileInfo info2 in remoteFileInfoContainer.children.Values)
            {
                FileInfo info = info2;
                // A null local container means there is nothing to compare against, so every
                // remote entry is requested.
                if (localFileInfoContainer == null || localFileInfoContainer.DoesSameFileNeedToBeUpdated(info))
                {
                    string statsFile = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                    if (!IsPathInsideBase(statsFile))
                    {
                        onConfigFail(statsFile);
                        continue;
                    }

                    Debug.Log("Send request for file = " + info);

                    Action<byte[]> onBytesSaveToLocalFileSystem = (byte[] loadedBytes2) =>
                    {
                        FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, statsFile, loadedBytes2, false);

                        ++fileLoadedOK;
                        ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, progressCallback, compliteCallback);
                    };

                    UpdateOneByteFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName, onBytesSaveToLocalFileSystem, onConfigFail);
                }
                else
                {
                    // An unchanged file counts as loaded, with no progress report.
                    fileLoadedOK++;
                    ReportFileDone(fileLoadedOK, fileLoadedFail, fileCount, null, compliteCallback);
                }
            }

            // This covers an empty remote container. If every entry is unchanged, ReportFileDone
            // has already signalled completion inside the loop.
            if (fileCount == 0 && compliteCallback != null)
            {
                compliteCallback(new Point(fileLoadedFail, fileCount));
            }
        }

        /// <summary>
        /// One more file has loaded or failed: reports the progress, then, once every file has done one or the
        /// other, the failures out of the count.
        /// </summary>
        private static void ReportFileDone(int fileLoadedOK, int fileLoadedFail, int fileCount, Action<Point> progressCallback, Action<Point> compliteCallback)
        {
            if (progressCallback != null)
            {
                // Progress reports entries done (OK plus fail) out of the count, while completion
                // reports failures out of the count. For 5 entries with 1 failure, the last call
                // sends progress (5,5) and completion (1,5).
                progressCallback(new Point(fileLoadedOK + fileLoadedFail, fileCount));
            }
            // The test is equality, so completion fires once per run as long as each entry is
            // counted once.
            if (fileLoadedOK + fileLoadedFail == fileCount && compliteCallback != null)
            {
                compliteCallback(new Point(fileLoadedFail, fileCount));
            }
        }

        /// <summary>
        /// Accepts a path only when it is non-empty, not rooted and has no segment exactly equal to
        /// "..". For example, a/../b is rejected while a/b..c passes.
        /// </summary>
        private static bool IsPathInsideBase(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath))
            {
                return false;
            }

            // Splits on both slash styles whatever the platform, so a backslash-separated ".."
            // segment is caught on Unix as well.
            string[] parts = relativePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\', '/');
            foreach (string part in parts)
            {
                if (part == "..")
                {
                    return false;
                }
            }

            return true;
        }
    }
}
