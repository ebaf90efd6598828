/*
 * Lazily created singleton that prepares the MonoMVC setup for the sound recorder on a given
 * GameObject. Init checks the controller first, which sets existsMonoMVC according to whether the
 * Facade already had a controller. It then ensures a View exists, and only after that checks the
 * model, because CheckModel reads that flag. A test SoundRecorderModel is installed only when no
 * controller existed before Init.
 */
using UnityEngine;

using MovementEffects;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	/// <summary>
    /// Main class for SoundRecorder.
    /// </summary>
    public class SoundRecorderMain
	{
		// private
		bool existsMonoMVC = false;

        static SoundRecorderMain m_instance = null;
		public static SoundRecorderMain instance
		{
			get 
			{
				if (m_instance == null) 
				{
					m_instance = new SoundRecorderMain();
				}
				return m_instance;
			}
		}

		private SoundRecorderMain
			()
		{
		}

		public void Init(GameObject gameObject)
		{
            CheckController(gameObject);
            CheckView(gameObject);

            CheckModel();
		}

        private void CheckController(GameObject gameObject)
        {
            if (Facade.instance.currentController == null)
            {
                existsMonoMVC = false;
                // existsMonoMVC stays false on this path, so CheckModel later installs the test
                // model.
                gameObject.AddComponent<SceneController>();
            }
            else
            {
                existsMonoMVC = true;
            }

            // MonoMVCSoundRecorderController.instance is set in its Awake, so a second Init does
            // not add another one.
            if (MonoMVCSoundRecorderController.instance == null)
            {
                MonoMVCSoundRecorderController.Create(gameObject);
            }
        }

        private void CheckModel()
        {
            // если нет общего контроллера в сцене, то создаем тестовую модель
            if (!existsMonoMVC)
            {
                Facade.instance.SetNewModel(SoundRecorderModel.Test_Create());
            }
        }

        private void CheckView(GameObject gameObject)
        {
            if (View.instance == null)
            {
                GameObject viewObject = gameObject;
                if (viewObject == null)
                {
                    viewObject = new GameObject("AudioView");
                }

                viewObject.AddComponent<View>();
            }
        }
    }
}
