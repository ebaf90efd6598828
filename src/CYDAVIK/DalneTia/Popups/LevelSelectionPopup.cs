/*
 * Shows a scrollable list of learning-path levels where one row at a time can be chosen. Rows are
 * gathered once from the scroll content by their "RowN" names into a zero-based list. Toggle
 * callbacks named "LevelNToggle" map back into that list to highlight the chosen row and reveal
 * its confirm button while clearing the other toggles. Pressing a "LevelNButton" shows a progress
 * indicator and asks the server to jump to that level. The reply handler logs analytics and
 * broadcasts a scene load, and receiving a scene load makes this popup announce that all popups
 * are destroyed and close itself.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.UI.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
    public class LevelSelectionPopup : ELAWindow, ISynapseListener<LoadSceneSC>
    {
        /// <summary>
        /// Path of the scene opened after a level is confirmed, whatever the server replied.
        /// </summary>
        private const string SCENE_URL = "/html5/abc/path_section";
        /// <summary>
        /// Row names are numbered from one, so this is subtracted to get zero-based positions.
        /// </summary>
        private const int ROW_START_INDEX = 1;

        /// <summary>
        /// Filled once by InitLevelSelectionRow in child order. Later lookups use toggle numbers as
        /// positions in this list, so the children must be ordered the same way as their row
        /// numbers.
        /// </summary>
        private List<LevelSelectionRow> levelSelectionRows = new List<LevelSelectionRow>();
        /// <summary>
        /// Guards OnEnable, which can run before the rows have been collected.
        /// </summary>
        private bool isInited = false;
        
        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
        {
            // The base window is set up first, then the rows are collected and reset, and only
            // then is a ValidateSC message broadcast.
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
            InitLevelSelectionRow();
            Transmitter.instance.Send(new ValidateSC());
        }

        private void OnEnable()
        {
            // On re-enable, every toggle is cleared and every confirm button hidden, so no earlier
            // selection is still shown.
            if (this.isInited)
            {
                this.DisableAllToggle();
                this.DisableAllConfirmationButton();
            }
        }

        private void Start()
        {
            Transmitter.instance.Send(new HideAllMessageWindowsSC(this));
        }

        private void InitLevelSelectionRow()
        {
            // Hard-coded hierarchy path; if any segment is renamed, Find returns null and the loop
            // below throws.
            Transform contentRoot = this.transform.Find("Content/UIPanel/PopUp/Scroll View/Viewport/Content");
            
            foreach (Transform content in contentRoot)
            {
                // Only children whose name contains "Row" become rows; anything else in the
                // content is ignored.
                if (content.name.Contains("Row"))
                {
                    LevelSelectionRow levelSelectionRow = new LevelSelectionRow();
                    // The number in the name gives the stored index: "Row3" becomes "3", then 3 -
                    // 1 = 2. A name such as "Row3a" makes int.Parse throw.
                    levelSelectionRow.index = int.Parse(content.name.Replace("Row", string.Empty)) - ROW_START_INDEX;
                    // Each lookup takes the first matching component on or beneath the row,
                    // including inactive objects. The highlight image, toggle and confirm button
                    // must therefore be the first of their kind in the row.
                    levelSelectionRow.backgroundImage = content.transform.GetComponentInChildren<Image>(true);
                    levelSelectionRow.toggleButton = content.transform.GetComponentInChildren<Toggle>(true);
                    levelSelectionRow.confirmationButton = content.transform.GetComponentInChildren<Button>(true);
                    this.levelSelectionRows.Add(levelSelectionRow);
                }
            }

            // All rows start unselected, with their confirm buttons hidden.
            this.isInited = true;
            this.DisableAllToggle();
            this.DisableAllConfirmationButton();
        }

        #region Level Row Management

        /// <summary>
        /// Shows the highlight by activating the background image's object. An index past the last
        /// row is logged and ignored.
        /// </summary>
        private void EnableRowHighlighting(int index)
        {
            if (index >= this.levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            
            if (this.levelSelectionRows[index].backgroundImage != null)
            {
                this.levelSelectionRows[index].backgroundImage.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Image component is null");
            }
        }
        
        /// <summary>
        /// Mirror of EnableRowHighlighting: it deactivates the highlight object, with the same
        /// index and null checks.
        /// </summary>
        private void DisableRowHighlighting(int index)
        {
            if (index >= this.levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            
            if (this.levelSelectionRows[index].backgroundImage != null)
            {
                this.levelSelectionRows[index].backgroundImage.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Image component is null");
            }
        }
        
        /// <summary>
        /// Reveals the row's confirm button by activating its object, with the same index and null
        /// checks.
        /// </summary>
        private void EnableRowConfirmationButton(int index)
        {
            if (index >= this.levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            
            if (this.levelSelectionRows[index].confirmationButton != null)
            {
                this.levelSelectionRows[index].confirmationButton.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Button component is null");
            }
        }
        
        private void DisableRowConfirmationButton(int index)
        {
            if (index >= this.levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }
            
            if (this.levelSelectionRows[index].confirmationButton != null)
            {
                this.levelSelectionRows[index].confirmationButton.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Button component is null");
            }
        }

        /// <summary>
        /// Turns off every other toggle so only one row stays selected; the chosen row's own toggle
        /// is left as it is.
        /// </summary>
        private void DisableAllToggleExcept(int index)
        {
            if (index >= this.levelSelectionRows.Count)
            {
                Debug.LogError("Index is out of the range of the rows");
                return;
            }

            for (int i = 0; i < this.levelSelectionRows.Count; ++i)
            {
                if (i != index && this.levelSelectionRows[i].toggleButton != null)
                {
                    this.levelSelectionRows[i].toggleButton.isOn = false;
                }
            }
        }
        
        private void DisableAllToggle()
        {
            for (int i = 0; i < this.levelSelectionRows.Count; ++i)
            {
                if (this.levelSelectionRows[i].toggleButton != null)
                {
                    this.levelSelectionRows[i].toggleButton.isOn = false;
                }
            }
        }
        
        /// <summary>
        /// Hides every row's confirm button; rows without a button are skipped.
        /// </summary>
        private void DisableAllConfirmationButton()
        {
            for (int i = 0; i < this.levelSelectionRows.Count; ++i)
            {
                if (this.levelSelectionRows[i].confirmationButton != null)
                {
                    this.levelSelectionRows[i].confirmationButton.gameObject.SetActive(false);
                }
            }
        }
        
        #endregion
        
        #region Window Button Callbacks
        
        public override void OnWindowButtonPressed(string buttonName)
        {
            // Button names like "Level3Button" carry the level number. The base handler still runs
            // afterward for every button.
            if (buttonName.StartsWith("Level"))
            {
                string temp = buttonName.Replace("Level", string.Empty).Replace("Button", string.Empty);
                int levelNum = int.Parse(temp);
                // This decrement and the increment below cancel out, so the request carries the
                // number from the name: "Level3Button" sends arguments "[3]".
                levelNum--;
                
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null);

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                levelNum++;
                parameters.Add("arguments", "[" + levelNum.ToString() + "]");

                // Calls the user_jump_to_path_level endpoint with the level as a one-element array
                // string; the reply goes to LevelSelectionConfirmed.
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>("user_jump_to_path_level", parameters, this.LevelSelectionConfirmed, null, null, 2);
            }

            base.OnWindowButtonPressed(buttonName);
        }
        
        /// <summary>
        /// An error code is only logged, and only for a failed reply that has an error payload.
        /// Analytics and the scene load then run in every case, so the path scene opens even when
        /// the jump was refused.
        /// </summary>
        private void LevelSelectionConfirmed(CYDAVIKWebServicesResponse<Payload> p_response)
        {
            if (p_response != null && p_response.m_success != true && p_response.m_payload != null && p_response.m_payload.m_error != null)
            {
                switch (p_response.m_payload.m_error.m_code)
                {
                    case 110750: // invalid country code
                        Debug.LogError("Invalid country code found.");
                        break;
                    case 110751: // invalid path level
                        Debug.LogError("Invalid path level found.");
                        break;
                    default:
                        Debug.LogError("unknow error");
                        break;
                }
            }

            // Send Analytics event
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:startLevel", null, null, null, false));

            // This popup is itself a listener for LoadSceneSC, which is handled by HandleSC below.
            LoadSceneSC sendSceneObject = new LoadSceneSC(SCENE_URL, new Dictionary<string, string>(), false);
            Transmitter.instance.Send(sendSceneObject);
        }

        public override void OnWindowToggleChanged(string toggleName, bool toggleValue)
        {
            // Toggle names like "Level3Toggle" give list position 2, which must be the row
            // collected from "Row3".
            if (toggleName.StartsWith("Level"))
            {
                string temp = toggleName.Replace("Level", string.Empty).Replace("Toggle", string.Empty);
                int levelNum = int.Parse(temp);
                levelNum--;
                // Selecting clears the other toggles, highlights the row and shows its button.
                // Deselecting only hides this row's highlight and button.
                if (toggleValue)
                {
                    DisableAllToggleExcept(levelNum);
                    EnableRowHighlighting(levelNum);
                    EnableRowConfirmationButton(levelNum);

                    // Send Analytics event
                    AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@cnLevelSelect:selectLevel", null, null, null, false));
                }
                else
                {
                    DisableRowHighlighting(levelNum);
                    DisableRowConfirmationButton(levelNum);
                }
            }
        }
        
        #endregion

        public override void HandleNativeBackButtonPressed()
        {
            base.HandleNativeBackButtonPressed();
        }

        public override void OnBlockerPressed()
        {
            base.OnBlockerPressed();
        }

        /// <summary>
        /// Any LoadSceneSC received, not only the one sent above, announces that all popups are
        /// destroyed and closes this window.
        /// </summary>
        public void HandleSC(LoadSceneSC command)
        {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            this.CloseWindow();
        }
    }
}
