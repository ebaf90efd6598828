/*
 * Logs a message at the end of a stroke and does nothing else. m_isPaintedCorrect starts true and
 * nothing in this class changes it, so the success message is the one logged.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesEndDrawingOC : OutputCommand
    {
        bool m_isPaintedCorrect = true;

        public PaintingPagesEndDrawingOC()
        { }

        public override string ToString()
		{
            return string.Format("{0}:{1}", GetType().Name, m_isPaintedCorrect);
        }

		protected override float Execute (View view)
		{
            if (m_isPaintedCorrect) {
                Debug.Log("Play connect OK Effect");
            } else {
                Debug.Log("Play connect Fail Effect");
            }

            return 0f;
		}
	}
}
