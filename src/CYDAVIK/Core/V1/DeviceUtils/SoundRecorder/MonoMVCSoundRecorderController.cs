using UnityEngine;
using CYDAVIK.Core.V1.DeviceUtils;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	public class MonoMVCSoundRecorderController : MonoBehaviour
    {
        /// <summary>
        /// Имя контейнера для контроллера.
        /// </summary>
        private const string CONTAINER_NAME = "SoundRecorderMVCController";

        // Ссылка на себя.
		private static MonoMVCSoundRecorderController m_instance = null;

        public MonoMVCSoundRecorderController()
		{
		}

		public static MonoMVCSoundRecorderController instance
		{
			get
			{
				return m_instance;
			}
		}

        /// <summary>
        /// Создание контроллера.
        /// </summary>
        /// <param name="parentObject">Ссылка на родительский объект.</param>
        /// <returns>Экземпляр созданного контроллера.</returns>
		public static MonoMVCSoundRecorderController Create(GameObject parentObject = null)
		{
			MonoMVCSoundRecorderController mvcController = null;
			if (parentObject == null)
			{
				parentObject = new GameObject (CONTAINER_NAME);
			}
			
			mvcController = parentObject.AddComponent<MonoMVCSoundRecorderController>();
			return mvcController;
		}
		
		private void Awake()
		{
			m_instance = this;
		}

		
		private void Start()
		{
          
		}


        //-----------------------------------------------------------
        // внешние методы
        //-----------------------------------------------------------

        /// <summary>
        /// Начало записи.
        /// </summary>
        /// <param name="sessionParams">Параметры сессии.</param>
        /// <param name="recordingDuration">Длительность записи.</param>
        /// <param name="autoSaveOnComplete">Автосохранение по окончании да/нет.</param>
        public void StartRecording(RecorderSessionParams sessionParams, int recordingDuration, bool autoSaveOnComplete)
        {
            Frameworks.MonoMVC.Facade.instance.Run(new StartSoundRecordingIC(sessionParams, recordingDuration, autoSaveOnComplete));
        }

        /// <summary>
        /// Завершение записи.
        /// </summary>
        public void StopRecording()
        {
            Frameworks.MonoMVC.Facade.instance.Run(new StopSoundRecordingIC());
        }

        /// <summary>
        /// Запретить запись.
        /// </summary>
        public void DisabeRecording()
        {
            Frameworks.MonoMVC.Facade.instance.Run(new DisableSoundRecorderIC());
        }

        /// <summary>
        /// Разрешить запись.
        /// </summary>
        public void EnabeRecording()
        {
            Frameworks.MonoMVC.Facade.instance.Run(new EnableSoundRecorderIC());
        }

        /// <summary>
        /// Сохранение записи.
        /// </summary>
        /// <param name="takeIndex">Индекс записи.</param>
        public void SaveTake(int takeIndex)
        {
            Frameworks.MonoMVC.Facade.instance.Run(new SaveTakeIC(takeIndex));
        }

        /// <summary>
        /// Проверка микрофона.
        /// </summary>
        public void CheckMicrophone()
        {
            Frameworks.MonoMVC.Facade.instance.Run(new CheckMicIC());
        }
	}
}
