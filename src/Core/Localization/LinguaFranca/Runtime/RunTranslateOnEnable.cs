/*
 * Asks TranslationManager to send its translation message each time this object is enabled. The
 * first enable is skipped unless skipFirst is cleared in the inspector.
 */
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class RunTranslateOnEnable : MonoBehaviour
    {
        [SerializeField] private bool skipFirst = true;

        private void OnEnable()
        {
            if(skipFirst == false)
            {
                TranslationManager.instance.SendTranslationMessage();
            }
            skipFirst = false;
        }
    }
}
