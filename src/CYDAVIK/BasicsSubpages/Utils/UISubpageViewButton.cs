/*
 * Hold-to-play button: after a press is held for MAX_TAP_DURATION, its audio plays once per press.
 */
using UnityEngine;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class UISubpageViewButton : BasicsButtonBase
    {
		public override void Update()
		{
			if (m_pressed) 
			{
				if (!m_rollOverState && ((Time.timeSinceLevelLoad - m_pressBegin) >= MAX_TAP_DURATION)) 
				{
					m_rollOverState = true;
					PlayAudio();
				}
			}
		}
    }
}
