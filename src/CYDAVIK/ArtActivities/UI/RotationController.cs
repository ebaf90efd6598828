/*
 * Turns drags on a rotate handle into rotation of a frame about Z. OnDrag measures the signed
 * screen-space angle between the frame-to-handle and frame-to-pointer vectors. RotateShapeFrame
 * applies that angle and raises OnRotate with the resulting Z angle in radians, negated. OnEndDrag
 * raises OnEndRotate once the drag stops.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.ArtActivities.UI
{
	public class RotationController : MonoBehaviour, IDragHandler, IEndDragHandler  {

		[SerializeField]
		Transform m_buttonRotate;
		[SerializeField]
		Transform m_frame;

		Vector3 referenceForward;
		Vector3 newDirection;

		public event ActionRotateDelegate OnRotate;
		public delegate void ActionRotateDelegate(float angle);

		public event ActionEndRotateDelegate OnEndRotate;
		public delegate void ActionEndRotateDelegate();

		public void OnDrag(PointerEventData eventData)
		{
			Camera mainCamera = CYDAVIK.DalneTia.Activities.V1.ActivityCameraController.Find().getCamera;

			Vector3 origin = mainCamera.WorldToScreenPoint(m_frame.position);
			origin.z = 0;
			Vector3 buttonPos = mainCamera.WorldToScreenPoint(m_buttonRotate.position);
			buttonPos.z = 0;
			// The reference direction is rebuilt from the handle's current screen position on
			// every call rather than kept from the drag start.
			referenceForward = buttonPos - origin;

			Vector2 mousePos = Input.mousePosition;

			Vector3 mouseWorldPos = new Vector3(mousePos.x,mousePos.y,0);
			newDirection = mouseWorldPos - origin;


			float angle = Vector3.Angle(newDirection,  referenceForward);
			// Vector3.Angle only returns 0 to 180 degrees, so the z of the cross product supplies
			// the sign. For example, reference (100,0) and pointer direction (0,100) give 90 with
			// positive z, so +90 is added.
			float sign = Mathf.Sign (Vector3.Cross (referenceForward, newDirection).z);
			angle = sign * angle ;
			RotateShapeFrame (m_frame.transform.eulerAngles.z + angle);
		}

		public void RotateShapeFrame (float eulerAngleZ = 0)
		{
			m_frame.transform.eulerAngles = new Vector3 (0, 0, eulerAngleZ);
			if (OnRotate != null) {
				// Unity reads eulerAngles back in the range 0 to 360, so setting -30 reads back as
				// 330 and listeners receive about -5.76 radians.
				float angleInRad = m_frame.transform.eulerAngles.z * Mathf.PI/ 180 ;
				OnRotate ( - angleInRad);
			}
		}


		public void OnEndDrag(PointerEventData eventData)
		{
			if (OnEndRotate != null) {
				OnEndRotate ();
			}
		}
	}
}
