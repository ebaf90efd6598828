/*
 * Hides a scrollbar handle until the bar scrolls. Awake makes the handle transparent, and each
 * value change starts a coroutine, unless one is already running, that fades the handle in while
 * the value moves and out once it stops. The coroutine ends when alpha is back at 0. The bar can
 * optionally be tweened to 0 on enable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

namespace CYDAVIK.Core.V1.UI
{
	[RequireComponent(typeof(UnityEngine.UI.Scrollbar))]
	/// <summary>
	/// Auto hide scroll rect scroll bar.
	/// </summary>
	public class AutoHideScrollRectScrollBar : MonoBehaviour 
	{
		[SerializeField]
		private bool m_autoScrollOnEnable;

		private UnityEngine.UI.Scrollbar m_scrollBar;
		private UnityEngine.UI.Image m_handleImage;
		private float dir;
		private float m_lastScrollValue;
		private bool m_isRunning;
		private Coroutine m_coroutineHandle;
		
		void Awake()
		{
			m_scrollBar = GetComponent<UnityEngine.UI.Scrollbar>();
			if (m_scrollBar != null && m_scrollBar.handleRect != null)
			{
				m_scrollBar.onValueChanged.AddListener(OnScrollbarValueChanged);
				m_handleImage = m_scrollBar.handleRect.GetComponent<UnityEngine.UI.Image>();
				if(m_handleImage != null)
				{
					Color c = m_handleImage.color;
					c.a = 0;
					m_handleImage.color = c;
				}
			}
		}

		protected void OnEnable()
		{
			if(m_autoScrollOnEnable)
			{
	
				DOTween.To(() => this.m_scrollBar.value, (float x) => { this.m_scrollBar.value = x; }, 0f, .5f);
			}
		}

		protected void OnDisable()
		{
			// Deactivating the GameObject halts the coroutine before it reaches its last line, so
			// the flags are reset here or no later scroll would start it again.
			m_isRunning = false;
			m_coroutineHandle = null;
		}

		private void OnScrollbarValueChanged(float val)
		{
			if(m_scrollBar.gameObject.activeInHierarchy && m_handleImage != null && !m_isRunning)
			{
				if(m_coroutineHandle != null)
				{
					StopCoroutine(m_coroutineHandle);
					m_coroutineHandle = null;
				}
				m_coroutineHandle = StartCoroutine(BeginAutoHideCountdown());
			}
		}

		private IEnumerator BeginAutoHideCountdown()
			{
			m_isRunning = true;
			do
			{
				
		// make fade in and fade out

				ColorCheck();
				yield return null;
			} while(m_handleImage.color.a != 0);
			m_isRunning = false;
		}

		// colorchecker
		private void ColorCheck()
		{
			// Compares with the value seen on the previous frame. Movement above 0.001 raises
			// alpha at 5 per second (0 to 1 in 0.2 s); otherwise it falls at 1 per second, clamped
			// to 0..1 so the loop's exact-zero test can end it.
			dir = m_scrollBar.value - m_lastScrollValue;
			
			if(Mathf.Abs(dir) > 0.001f)
			{
				Color c = m_handleImage.color;
				c.a += 5* Time.deltaTime;
				if(c.a > 1)
				{
					c.a = 1;
				}
				m_handleImage.color = c;
			}
			
			else
			{
				Color c = m_handleImage.color;
				c.a -= 1 * Time.deltaTime;
				if(c.a < 0)
				{
					c.a = 0;
				}
				m_handleImage.color = c;
			}
			m_lastScrollValue = m_scrollBar.value;
		}
	}
}
