/*
 * Model subclass with no state of its own. Test_Create only returns a new instance, which
 * SoundRecorderMain installs when the scene had no controller.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	public class SoundRecorderModel : Model
	{
        public SoundRecorderModel() : base()
		{
		}
		
		// *** ТЕСТОВОЕ СОЗДАНИЕ МОДЕЛИ ***
		public static SoundRecorderModel Test_Create()
		{
            SoundRecorderModel model = new SoundRecorderModel();
       
			return model;
		}
	}
}
