using UnityEngine;
using System.Collections;
namespace CYDAVIK.Core.Mobile.V1
{
    public class TouchscreenKeyboardControl : MonoBehaviour
    {
        private TouchScreenKeyboard m_keyboard;
        private string m_keyboardText = string.Empty;
        public static TouchscreenKeyboardControl instance { get; private set; }
        private void Awake ()
        {
            if ( instance != null )
            {
                Destroy ( this );

                return;
            }

            instance = this;
        }

        public void ShowHideKeyboard ( bool bShow )
        {
            if ( bShow )
            {
                if ( m_keyboard != null )
                {
                    m_keyboard.active = false;
                }

                StartCoroutine ( ShowKeyboard () );
                return;
            }

            if ( m_keyboard != null )
            {
                m_keyboard.active = false;
            }
        }

        public string GetStringFromKeyboard ()
        {
            return m_keyboardText;
        }

        private void Update ()
        {
            if ( m_keyboard != null )
            {
                // We can test if the keyboard is closed by pressing Done, or by tapping outside the box.
                if ( m_keyboard.done || !m_keyboard.active || m_keyboard.wasCanceled )
                {
                    m_keyboardText = m_keyboard.text;
                    m_keyboard = null;
                }
            }
        }

        // This routine waits until the keyboard is no longer touched before opening another.
        // This prevents the keyboards from instantly opening and closing in quick succession,
        // as happens in Unity When the button that opens the keyboard is under a stationary
        // touch.
        IEnumerator ShowKeyboard ()
        {
            while ( m_keyboard != null )
            {
                yield return 0;
            }

            while ( Input.touchCount > 0 )
            {
                yield return 0;
            }

            yield return 0; // Prevent keyboard from opening and closing immediately
            m_keyboard = TouchScreenKeyboard.Open ( string.Empty, TouchScreenKeyboardType.Default );
        }
    }
}
