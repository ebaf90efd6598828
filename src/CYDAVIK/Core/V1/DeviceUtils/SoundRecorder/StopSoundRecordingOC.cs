/*
 * Output command that, when executed against a View, stops recording on the static
 * RecorderController.Instance and returns 0 from Execute.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	/// <summary>
	/// Стоп звукозаписи.
	/// </summary>
    public class StopSoundRecordingOC : OutputCommand
	{
        public StopSoundRecordingOC()
            : base()
		{
		}
		
		protected override float Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.View view)
		{
            // остановка записи звука
            RecorderController.Instance.StopRecording();
			return 0;    
		}

    }
}
