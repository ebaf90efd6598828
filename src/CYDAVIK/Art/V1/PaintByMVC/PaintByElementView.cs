using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	public class PaintByElementView : MonoBehaviour,
	    IPointerDownHandler,
	    IPointerUpHandler,
		IDragHandler
	{
	    public int index
	    {
	        get;
	        private set;
	    }


	    // Helpful Print Statements
	    // Here's some useful prints to help see what's happening in the
	    // UI ///
	    public void OnPointerDown(PointerEventData data)
	    {
	        Debug.Log("1 PB PaintByElementView");
	    }

	    public void OnDrag(PointerEventData data)
	    {
	        Debug.Log("2 PB OnDrag");
	    }


	    public void OnPointerUp(PointerEventData data)
	    {
	        Debug.Log("3 DV OnPointerUp");
	    }
	}
}
