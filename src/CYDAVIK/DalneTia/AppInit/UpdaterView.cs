/*
 * Shows the download progress of all assets on a slider and a label, driven by three commands.
 * Start shows and resets the view. Each progress change updates the label and tweens the slider
 * toward a new value. Finish fills the slider and hides the view.
 */
using Core.Localization.LinguaFranca.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Core.Synapse.V1;

    
namespace CYDAVIK.DalneTia.AppInit
{
    public class UpdaterView : MonoBehaviour
        , ISynapseListener<ChangeAllAssetsDownloadingProgress>
        , ISynapseListener<FinishDownloadAllAssets>
        , ISynapseListener<StartDownloadAllAssets>
    {
        [SerializeField]
        private Slider m_slider;

        [SerializeField]
        private TextMeshProUGUI m_progressText;

        public void HandleSC(ChangeAllAssetsDownloadingProgress command)
        {
            m_progressText.text = TypeToText(command.whatAssetTypeLoadedNow);
            m_slider.minValue = 0.0f;
            m_slider.maxValue = 1.0f;

            // The asset type's ordinal counts the thirds of the bar already done, and the loaded
            // part fills the current third. For example, ordinal 1 with a part of 0.5 gives 1/3 +
            // 0.5/3 = 0.5.
            float newValue = ((int)command.whatAssetTypeLoadedNow / 3f) + (command.whatPartIsLoadedOfThisFileType / 3f);

            // A zero target is set immediately instead of tweened, so a reset to the start is not
            // animated.
            if (newValue == 0)
            {
                m_slider.value = 0;
                return;
            }
            DOTween.To (() => m_slider.value, x => m_slider.value = x, newValue, 0.75f);
        }

        public void HandleSC(FinishDownloadAllAssets command)
        {
            m_slider.value = m_slider.maxValue;
            m_progressText.text = "Congratulations!!! All downloads have been completed! ";

            gameObject.SetActive (false);
        }

        public void HandleSC(StartDownloadAllAssets command)
        {
            gameObject.SetActive (true);
            m_slider.minValue = 0.0f;
            m_slider.maxValue = 1.0f;
            m_slider.value = 0;
            m_progressText.text = "Preparing assets...";
        }

        private string TypeToText(DownloadedAssetType downloadedAssetType)
        {
            // Every case, including the default, returns the same message.
            switch (downloadedAssetType)
            {
                case DownloadedAssetType.PERSISTENT_CATALOG:
                    return "Preparing your customized experience...";

                case DownloadedAssetType.BUNDLES:
                    return "Preparing your customized experience...";

                case DownloadedAssetType.PERSISTENT_CONTAINER:
                    return "Preparing your customized experience...";

                default:
                    return "Preparing your customized experience...";
            }
        }
    }
}
