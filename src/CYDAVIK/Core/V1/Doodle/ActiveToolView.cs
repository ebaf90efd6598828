using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The tool cursor that follows the finger over the drawing surface. Its hot spot is the point
	/// where the tool draws; child 0 is the circle shown around it.
	/// </summary>
	public class ActiveToolView : MonoBehaviour
	{
		[SerializeField] private Transform m_hotSpot;

		private Camera m_camera;
		private bool m_hideWhenFingerUp = true;

		public static ActiveToolView instance { get; private set; }

		public Transform hotSpot
		{
			get { return m_hotSpot != null ? m_hotSpot : transform; }
		}

		public bool isTapCenter { get; set; }

		void Awake()
		{
			instance = this;
			isTapCenter = true;
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}

		public void SetCamera(Camera camera)
		{
			m_camera = camera;
		}

		public void SetActiveHideWhenFingerUp(bool hide)
		{
			m_hideWhenFingerUp = hide;
		}

		private void MoveTo(PointerEventData data)
		{
			Vector3 pos = data.position;
			if (m_camera != null) {
				pos = m_camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z));
			}
			transform.position = new Vector3(pos.x, pos.y, transform.position.z);
		}

		public void OnPointerDown(PointerEventData data)
		{
			if (transform.childCount > 0) {
				transform.GetChild(0).gameObject.SetActive(true);
			}
			MoveTo(data);
		}

		public void OnDrag(PointerEventData data)
		{
			MoveTo(data);
		}

		public void OnPointerUp(PointerEventData data)
		{
			MoveTo(data);
			if (m_hideWhenFingerUp && transform.childCount > 0) {
				transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}
}
