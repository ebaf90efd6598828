using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>The camera an activity renders with; the activity's UI canvas is drawn with it.</summary>
	public class ActivityCameraController : MonoBehaviour
	{
		[SerializeField] private Camera m_camera;

		public static ActivityCameraController Find()
		{
			ActivityCameraController controller = FindObjectOfType<ActivityCameraController>();
			if (controller == null) {
				GameObject go = new GameObject("ActivityCamera");
				controller = go.AddComponent<ActivityCameraController>();
			}
			return controller;
		}

		public Camera getCamera
		{
			get
			{
				if (m_camera == null) {
					m_camera = GetComponent<Camera>();
				}
				if (m_camera == null) {
					m_camera = Camera.main;
				}
				return m_camera;
			}
		}

		public void InitializeUILayerCanvas()
		{
			UILayer uiLayer = UILayer.Find();
			if (uiLayer == null) {
				return;
			}
			Canvas canvas = uiLayer.GetComponent<Canvas>();
			if (canvas != null) {
				canvas.worldCamera = getCamera;
			}
		}
	}
}
