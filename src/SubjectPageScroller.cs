using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This is a simple class that provides a callback in response to either a drag 
/// or the inertial motion after a drag.
/// </summary>
public class SubjectPageScroller : MonoBehaviour, IDragHandler, IEndDragHandler
{
	public delegate void ScrollHandler();

	public event ScrollHandler OnScrollCallback;

	private const float UPDATE_FREQUENCY = 0.33f; //seconds

	private float m_lastUpdate;

	public void OnDrag(PointerEventData data)
	{
		if(Time.time - m_lastUpdate > UPDATE_FREQUENCY)
		{
			if(OnScrollCallback != null)
			{
				OnScrollCallback();
			}

			m_lastUpdate = Time.time;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		StartCoroutine(DelayedCallback());
	}

	private System.Collections.IEnumerator DelayedCallback()
	{
		for(int _i = 0; _i < 10; _i++)
		{
			if(OnScrollCallback != null)
			{
				OnScrollCallback();
			}

			yield return new WaitForSeconds(UPDATE_FREQUENCY);
		}
	}
}
