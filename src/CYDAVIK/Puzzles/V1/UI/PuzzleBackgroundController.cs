/*
 * The frame behind a puzzle board; its stroke (outline) can be shown or hidden.
 */
using UnityEngine;

namespace CYDAVIK.Puzzles.V1
{
	public class PuzzleBackgroundController : MonoBehaviour
	{
		public GameObject m_stroke;

		public void SetStroke(bool visible)
		{
			if (m_stroke != null)
			{
				m_stroke.SetActive(visible);
			}
		}
	}
}
