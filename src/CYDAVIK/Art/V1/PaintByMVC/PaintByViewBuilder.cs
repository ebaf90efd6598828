/*
 * Builds the paint-by drawing view. Awake records the layer parent's local z, makes sure a white
 * background object sits behind the LayerViewSet, and hides the canvas by pushing its z to 150.
 * BuildNewDocument stores the document size and hooks ScaleUI to the activity controller's
 * UI-created event before asking the controller to create the controls. ScaleUI sizes the side
 * tray for phone or tablet and fits the document into the space left by the tray and the back
 * button. It then matches the background to the layer parent and restores the recorded z at the
 * end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;


namespace CYDAVIK.Art.V1.PaintByMVC
{	
	public class PaintByViewBuilder : DrawingViewBuilder
	{
		[SerializeField] protected Transform m_LayerViewParent;
	
		private const string BACKGROUND_PARENT_NAME = "BackgroundParent";
		private const float INVISIBLE_POSITION_Z = 150.0f;
		
		protected Vector2 m_docSize;
		private GameObject m_background;
		private float m_defaultPositionZ;
		
		private void Awake ()
		{
			// This has to be read before setCanvasVisibility(false) overwrites z, because showing
			// the canvas later restores this value.
			m_defaultPositionZ = m_LayerViewParent.localPosition.z;
			CreateWhiteBackground();
			setCanvasVisibility(false);
		}

		public override float HandleOC( SetLevelDifficultyOC command )
		{
			return 0;
		}

		public override float HandleOC( StartActivityOC command )
		{
			base.HandleOC(command);
			return 0f;
		}
		
		
		public override void BuildNewDocument(Document docBase)
		{
			PaintByDocument doc = docBase as PaintByDocument;
			base.BuildNewDocument(docBase);
			PaintByActivityController activityController = PaintByActivityController.Find();
			m_docSize = new Vector2(doc.width, doc.height);
			// The handler is attached before CreateUIControls, so ScaleUI is already listening
			// whenever the controller raises the event.
			activityController.OnUICreatedEvent += ScaleUI;
			activityController.CreateUIControls(doc.levelDifficultiesCount);
		}

		/// <summary>
		/// Visibility is switched by moving the layer parent along z instead of disabling it.
		/// Hiding applies at once; showing waits for the coroutine.
		/// </summary>
		private void setCanvasVisibility(bool isVisible)
		{
			Vector3 position = Vector3.zero;
			if (isVisible)
			{
				Vector3 vector3 = m_LayerViewParent.localPosition;
				position = new Vector3(vector3.x, m_LayerViewParent.localPosition.y,
					m_defaultPositionZ);
				StartCoroutine(SetCanvasVisible(position));
			}
			else
			{
				Vector3 vector3 = m_LayerViewParent.localPosition;
				position = new Vector3(vector3.x, m_LayerViewParent.localPosition.y,
					INVISIBLE_POSITION_Z);
				m_LayerViewParent.localPosition = position;
			}
		}

		private IEnumerator SetCanvasVisible(Vector3 position)
		{
			// The restored z is applied only after the current frame has rendered, so the canvas
			// appears one frame after ScaleUI runs.
			yield return new WaitForEndOfFrame();
			m_LayerViewParent.localPosition = position;
		}

		private void ScaleUI()
		{

			SideTray sideTray = SideTray.Find();

			// Without a side tray the sizing and scaling are skipped, but the background is still
			// scaled and the canvas shown.
			if( sideTray )
			{
				// add width of sample tray
				RectTransform rt = sideTray.GetComponent<RectTransform>();

				HandheldType deviceType = QualityManager.GetDeviceType();

				switch (deviceType)
				{
					case HandheldType.PHONE:
						rt.sizeDelta = new Vector2( SideTray.PHONE_WIDTH, rt.sizeDelta.y );
						break;
					case HandheldType.TABLET:
						rt.sizeDelta = new Vector2( SideTray.TABLET_WIDTH, rt.sizeDelta.y );
						break;
					default:
						Debug.Log("Unknown device type");
						break;
				}

				RectTransform rt_ = m_LayerViewParent.gameObject.GetComponent <RectTransform> ();
				rt_.sizeDelta = m_docSize;

				UILayer uiLayer = UILayer.Find();
				if (uiLayer != null)
				{
					Canvas targetCanvas = uiLayer.GetComponent<Canvas> ();
					RectTransform parentRect = targetCanvas.GetComponent<RectTransform> ();
					if (parentRect != null)
					{
						var backButton = parentRect.transform.FindChild("BackButton");
						var backRect = backButton.GetComponent<RectTransform>();
						// One uniform scale keeps the aspect ratio. Example: canvas 1024x768, tray
						// 182, back button 100x100, document 600x500. widthScale =
						// (1024-182-100)/600 ≈ 1.237 and heightScale = (768-100)/500 ≈ 1.336, so
						// 1.237 is used.
						float widthScale = (parentRect.sizeDelta.x - rt.sizeDelta.x - backRect.sizeDelta.x) / m_docSize.x;
						float heightScale = (parentRect.sizeDelta.y - backRect.sizeDelta.y) / m_docSize.y;
						float scaleKoef = Mathf.Min(widthScale, heightScale);
						rt_.localScale = new Vector3(scaleKoef, scaleKoef, 1.0f);
					}
				}
				// The document shifts left by half the tray width, for example -91 with the 182
				// tablet tray.
				rt_.anchoredPosition = new Vector2 ( -rt.sizeDelta.x/2, 0.0f);
			}

			ScaleWhiteBackground();
			setCanvasVisibility(true);
		}

		private void CreateWhiteBackground()
		{
			Debug.Log("Create white background");
			LayerViewSet layer = FindObjectOfType<LayerViewSet>();
			if (layer == null)
			{
				Debug.LogError("Cannot find LayerViewSet!");
				return;
			}
			// If a BackgroundParent already exists, its WhiteBackground child is reused rather
			// than creating a second background.
			Transform background = layer.gameObject.transform.FindChild(BACKGROUND_PARENT_NAME);
			if (background != null)
			{
				Debug.Log("Background exists creating calncelled");
				Transform existingBackground = background.FindChild("WhiteBackground");
				if (existingBackground != null)
				{
					m_background = existingBackground.gameObject;
				}
				return;
			}
			GameObject parent = layer.transform.parent.gameObject;
			GameObject backgroundParent = new GameObject();
			backgroundParent.transform.SetParent(parent.transform);
			backgroundParent.name = BACKGROUND_PARENT_NAME;
			// As the first sibling it is drawn before the layers under the same parent, so it
			// stays behind them.
			backgroundParent.transform.SetAsFirstSibling();
			// Copying the layer set's local transform aligns the background with the drawing
			// layers.
			backgroundParent.transform.localPosition = layer.transform.localPosition;
			backgroundParent.transform.localRotation = layer.transform.localRotation;
			backgroundParent.transform.localScale = layer.transform.localScale;

			m_background = new GameObject();
			m_background.name = "WhiteBackground";
			m_background.transform.SetParent(backgroundParent.transform);
			// Adding an Image turns the Transform into a RectTransform, which ScaleWhiteBackground
			// reads. The Image's default color is white.
			m_background.AddComponent<UnityEngine.UI.Image>();
		}
		
		private void ScaleWhiteBackground()
		{
			LayerViewParent parent = FindObjectOfType<LayerViewParent>();
			RectTransform parentRect = parent.GetComponent<RectTransform>();
			
			RectTransform backgroundRect = m_background.GetComponent<RectTransform>();
			// The background takes the LayerViewParent's size, anchors and pivot at unit scale, so
			// it covers exactly the document area.
			backgroundRect.anchoredPosition3D = Vector3.zero;
			backgroundRect.sizeDelta = parentRect.sizeDelta;
			backgroundRect.anchorMax = parentRect.anchorMax;
			backgroundRect.anchorMin = parentRect.anchorMin;
			backgroundRect.pivot = parentRect.pivot;
			backgroundRect.localScale = Vector3.one;
		}
		

		public override void OnLevelDifficultyChanged(int levelDifficulty)
		{
			base.OnLevelDifficultyChanged( levelDifficulty );
		}
	}
}
