/*
 * The MonoMVC entry point: keeps the current model, view and scene controller and runs input
 * commands. Run hands the command to the current model (which records it in the active document's
 * history and executes it), or executes it on no model while none exists yet; a command that
 * creates a model returns an UpdateModelOC carrying it, and that model becomes the current one at
 * once, so the next command runs on it. The output commands then queue on the current view, which
 * plays them tick by tick to its IMonoListener components. Undo and redo are the UndoIC/RedoIC
 * commands, which move through the active document's history.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class Facade
    {
        private const string DEFAULT_FOLDER_NAME_AB_TESTING = "initialdocs";

        private static Facade m_instance;

        private static string m_currentFolderNameABtesting = DEFAULT_FOLDER_NAME_AB_TESTING;

        /// <summary>Created on first use, since every View reports to it in its Awake.</summary>
        public static Facade instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Facade();
                }
                return m_instance;
            }
        }

        /// <summary>Sub-folder of the model folders that holds the documents of the A/B version in use.</summary>
        public static string currentFolderNameABtesting
        {
            get { return m_currentFolderNameABtesting; }
            set { m_currentFolderNameABtesting = value; }
        }

        public static string defaultFolderNameABtesting
        {
            get { return DEFAULT_FOLDER_NAME_AB_TESTING; }
        }

        /// <summary>Scene the A/B switcher goes back to.</summary>
        public static string previousScene { get; set; }

        public Model currentModel { get; private set; }

        public View currentView { get; private set; }

        public SceneController currentController { get; private set; }

        public void SetNewModel(Model model)
        {
            currentModel = model;
        }

        public void SetNewView(View view)
        {
            currentView = view;
        }

        public void SetNewController(SceneController controller)
        {
            currentController = controller;
        }

        public void Run(InputCommand command)
        {
            if (command == null)
            {
                Debug.LogError("Facade: cannot run a null input command.");
                return;
            }

            List<OutputCommand> result = currentModel != null ? currentModel.EvaluateInputCommand(command) : command.Invoke(null);

            if (result != null)
            {
                foreach (OutputCommand outputCommand in result)
                {
                    UpdateModelOC updateModel = outputCommand as UpdateModelOC;
                    if (updateModel != null && updateModel.model != null)
                    {
                        currentModel = updateModel.model;
                    }
                }
            }

            if (currentView != null)
            {
                currentView.AddCommandListToPlayQueue(result);
            }
        }

        /// <summary>
        /// Drops the model with its history and the view when an activity ends.
        /// </summary>
        public void Release()
        {
            currentModel = null;
            currentView = null;
        }
    }
}
