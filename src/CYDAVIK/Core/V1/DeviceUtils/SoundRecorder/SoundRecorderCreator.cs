/*
 * Component that, on Start, renames its GameObject and passes it to SoundRecorderMain.Init, which
 * attaches the recorder's MonoMVC parts to it.
 */
using UnityEngine;
using CYDAVIK.Core.V1.DeviceUtils;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	public class SoundRecorderCreator : MonoBehaviour
	{
		private const string RECORDER_CONTROLLER_NAME = "SoundRecorderController";

		public SoundRecorderCreator()
		{
		}

       	void Start()
		{
			gameObject.name = RECORDER_CONTROLLER_NAME;
			
			// Main
			SoundRecorderMain main = SoundRecorderMain.instance;
			main.Init(gameObject);
		}
	}
}
