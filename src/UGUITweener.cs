/*
 * Extension methods that reset a Transform's local scale, position and rotation. They also copy a
 * RectTransform's pivot, size or anchored position from another RectTransform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class TransformExtensions
{
	public static void ResetLocalTransform( this Transform transform, bool scale = true, bool position = true, bool rotation = true )
	{
		if ( scale )
		{
			transform.localScale = Vector3.one;
		}
		if ( position )
		{
			transform.localPosition = Vector3.zero;
		}
		if ( rotation )
		{
			transform.localRotation = Quaternion.identity;
		}
	}

	public static void CopySizePivot( this RectTransform transform, RectTransform objectToCopy, bool offsetAdjust = false )
	{
		transform.pivot = new Vector2( objectToCopy.pivot.x, objectToCopy.pivot.y );
		// The size is written as sizeDelta, which equals the rect size only when the anchors meet
		// at a point. With offsetAdjust, the offsets are copied afterwards and override it.
		transform.sizeDelta = new Vector2( objectToCopy.rect.width, objectToCopy.rect.height );
		if ( offsetAdjust )
		{
			transform.offsetMin = new Vector2( objectToCopy.offsetMin.x, objectToCopy.offsetMin.y );
			transform.offsetMax = new Vector2( objectToCopy.offsetMax.x, objectToCopy.offsetMax.y );
		}
	}

	public static void CopyPosition( this RectTransform transform, RectTransform objectToCopy )
	{
		transform.anchoredPosition = new Vector2( objectToCopy.anchoredPosition.x, objectToCopy.anchoredPosition.y );
	}
}

public class UGUIExtensions : MonoBehaviour
{
}
