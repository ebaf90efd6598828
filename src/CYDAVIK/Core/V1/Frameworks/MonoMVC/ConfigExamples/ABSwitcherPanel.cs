/*
 * Draws an immediate-mode panel for choosing which A/B config folder is active, and for fetching
 * config files. The version names are built in Start and drawn on every OnGUI pass. A click on a
 * version button, or on the custom button, writes the name into the static
 * Facade.currentFolderNameABtesting. Other code that reads that static then picks up the new
 * folder, such as FileInfoContainer.Test_CreateTest. The download button hands three callbacks to
 * FilesNetworkModule.UpdateAllConfigFiles: one for progress, one for completion and one for
 * failure. Those callbacks only write to the Unity log.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CYDAVIK.WebServices.V1.Network;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class ABSwitcherPanel : MonoBehaviour
  {
    /// <summary>
    /// Starts null and is filled in Start, so OnGUI iterates it only after Start has run.
    /// </summary>
    private List<string> m_allABversions;
    private string customABversion = "initialdocs_custom";
    private string hostName = "hostName";

    public ABSwitcherPanel()
    {
    }

    private void OnGUI()
    {
      // The layout grid is six columns by twelve rows. On a 1200x600 screen each cell is 200x50,
      // and row N starts at y = 50*N.
      int columnWidth = Screen.width / 6;
      int rowHeight = Screen.height / 12;
      int row = 0;
      if (GUI.Button(new Rect(Screen.width - 2 * columnWidth, rowHeight * row, 2 * columnWidth, rowHeight), "go to previous scene"))
        this.GoToPreviousScene();
      // The post-increment draws this label on row 0 and moves later content to row 1, sharing row
      // 0 with the back button at the right.
      GUI.Label(new Rect(0.0f, rowHeight * row++, Screen.width - 2 * columnWidth, rowHeight), "You can swith new AB version using buttons");
      foreach (string str in this.m_allABversions)
      {
        string text = string.Empty;
        // The active version is tinted yellow; the tint is reset to white at the end of the
        // iteration so it does not spill onto the next row.
        if (str == Facade.currentFolderNameABtesting)
          GUI.color = Color.yellow;
        if (GUI.Button(new Rect(0.0f, rowHeight * row, 2 * columnWidth, rowHeight), str))
          this.ChangeABversion(str);
        if (str == Facade.defaultFolderNameABtesting)
          text += " * default ";
        // The label sits just right of the button on the same row, and only the row++ here
        // advances to the next version.
        GUI.Label(new Rect(2 * columnWidth + 5, rowHeight * row++, 2 * columnWidth, rowHeight), text);
        GUI.color = Color.white;
      }
      GUI.Label(new Rect(0.0f, rowHeight * row++, Screen.width, rowHeight), "  or set up custom version here");
      if (this.customABversion == Facade.currentFolderNameABtesting)
        GUI.color = Color.yellow;
      // Reassigning from TextField each frame is how immediate-mode GUI keeps the typed text.
      this.customABversion = GUI.TextField(new Rect(2 * columnWidth + 5, rowHeight * row, 2 * columnWidth, rowHeight), this.customABversion);
      if (GUI.Button(new Rect(0.0f, rowHeight * row++, 2 * columnWidth, rowHeight), "set custom AB version"))
        this.ChangeABversion(this.customABversion);
      GUI.color = Color.white;
      // The two increments leave two empty rows between the custom-version block and the server
      // controls.
      row++;
      row++;
      this.hostName = GUI.TextField(new Rect(0.0f, rowHeight * row, 2 * columnWidth, rowHeight), this.hostName);
      if (GUI.Button(new Rect(0.0f, rowHeight * row++, Screen.width, rowHeight), "download AB version config from server to SA"))
        this.DownloadConfigFiles(this.customABversion);
      if (GUI.Button(new Rect(0.0f, rowHeight * row++, Screen.width, rowHeight), "upload AB version config to server from SA (login/pass require)"))
        this.UploadConfigFiles(this.customABversion);
    }

    private void GoToPreviousScene()
    {
      SceneManager.LoadScene(Facade.previousScene);
    }

    private void ChangeABversion(string abVersion)
    {
      Facade.currentFolderNameABtesting = abVersion;
    }

    /// <summary>
    /// Facade.defaultFolderNameABtesting goes first, so it is the top button and the one marked " *
    /// default " in OnGUI.
    /// </summary>
    private void Start()
    {
      this.m_allABversions = new List<string>();
      this.m_allABversions.Add(Facade.defaultFolderNameABtesting);
      this.m_allABversions.Add("initialdocs_a");
      this.m_allABversions.Add("initialdocs_b");
      this.m_allABversions.Add("initialdocs_children");
    }

    private void DownloadConfigFiles(string customABversion)
    {
      FilesNetworkModule.UpdateAllConfigFiles(new Action<Point>(this.OnProgressAllFilesUpdated), new Action<Point>(this.OnAllFilesUpdatedCompleet), new Action<string>(this.OnAllFilesUpdatedFail));
    }

    private void UploadConfigFiles(string customABversion)
    {
    }

    /// <summary>
    /// The Point carries x files loaded out of y in total, as the log text shows.
    /// </summary>
    public void OnProgressAllFilesUpdated(Point xFilesLoadedFromY)
    {
      Debug.Log(string.Concat(new object[4]
      {
        "loaded one file  ",
        xFilesLoadedFromY.x,
        " of ",
        xFilesLoadedFromY.y
      }));
    }

    public void OnAllFilesUpdatedCompleet(Point xFilesLoadedFromY)
    {
      Debug.Log(string.Concat(new object[4]
      {
        "falied  file  ",
        xFilesLoadedFromY.x,
        " of ",
        xFilesLoadedFromY.y
      }));
    }

    public void OnAllFilesUpdatedFail(string erorr)
    {
      Debug.Log("falied  update all file error=   " + erorr);
    }
  }
}
