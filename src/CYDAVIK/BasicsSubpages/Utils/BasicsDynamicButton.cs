/*
 * Button that plays its audio once a press has been held for MAX_TAP_DURATION.
 */
using UnityEngine;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class BasicsDynamicButton : BasicsButtonBase
    {
        #region Unity methods

        // Update is called once per frame
        public override void Update ()
        {
            if (m_pressed) 
            {
				// The rollover flag makes this fire only once per press.
				if (!m_rollOverState && ((Time.timeSinceLevelLoad - m_pressBegin) >= MAX_TAP_DURATION)) 
                {
					m_rollOverState = true;

					PlayAudio();
				}
			}
		}

        #endregion
    }
}
