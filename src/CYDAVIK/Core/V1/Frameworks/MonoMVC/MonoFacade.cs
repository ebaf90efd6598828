/*
 * Unity component that passes input commands to the current model and queues the resulting output
 * commands on the current view. Awake stores the newest instance in a static field so it can be
 * reached from anywhere.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class MonoFacade : MonoBehaviour
    {
        private static MonoFacade m_instance;

        public SerializationType serializationType = SerializationType.JSON;

        public static MonoFacade instance
        {
            get { return m_instance; }
        }

        public Model CurrentModel { get; set; }
        public View CurrentView { get; set; }
        public SceneController CurrentController { get; set; }

		/// <summary>
		/// Creates a GameObject named Facade. AddComponent runs Awake right away, so instance is
		/// already set when this returns.
		/// </summary>
		public static MonoFacade Create()
		{
			var gameobgamet = new GameObject("Facade");
			return gameobgamet.AddComponent<MonoFacade>();
		}

        private void Awake()
        {
            m_instance = this;
        }

        /// <summary>
        /// Does nothing if the command or the model is missing. If only the view is missing, the
        /// model still changes but the output is dropped.
        /// </summary>
        public void EvaluateInputCommand(InputCommand command)
        {
            if (command != null && CurrentModel != null)
            {
                var outputcommands = CurrentModel.EvaluateInputCommand(command);
                if (CurrentView != null && outputcommands != null)
                    CurrentView.AddCommandListToPlayQueue(outputcommands);
            }
        }
    }
}
