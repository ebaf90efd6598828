using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Activities
{
    /// <summary>
    /// Button handler to show or hide an on page activity
    /// </summary>
    [ButtonHandlerClass("Activities")]
    public class ActivitiesButtonHandler : ButtonWithParametersHandler
    {
        #region Button Handler Overrides

        /// <Includes>
        ///	<Calls module = "UnityAudio" function ="UnityAudioPlayerController.StopAllSounds"/>
        /// </ Includes>
        public override void OnHold(GameObject sender)
        {
            // Stop the page audio
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);

            base.OnHold(sender);
        }

        /// <Includes>
        ///		<Calls module = "Core" function ="Transmitter.instance"/>
        ///		<Calls module = "Core" function ="Transmitter.Send"/>
        /// </ Includes>
        public override void OnButtonClicked(GameObject sender)
        {
            base.OnButtonClicked(sender);

            Transmitter.instance.Send(new LoadActivityPopupSC(name));

        }
        
        #endregion
    }
}
