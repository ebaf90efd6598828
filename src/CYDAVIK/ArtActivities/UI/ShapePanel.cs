/*
 * Shape picker panel with the same open, close and prefab lookup as LinePanel, plus control of an
 * on-canvas ShapeFrame. A button click sends the button's index as a SelectToolIC, then creates a
 * ShapeFrame if none is found or makes the existing one UpdateShape, and closes. CreateShape wires
 * the frame's ButtonSet to enable ArtToolBox's done button and its OnDeleteFrame to clear the
 * highlights. UpdateTool also creates a frame when none exists and the id is in range.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Shape panel.
    /// </summary>
	public class ShapePanel :  ArtToolBoxPanelBase
    {
        [SerializeField] private GameObject[] m_shapesList;
        [SerializeField] private GameObject[] m_shapeFrameList;

        /// <summary>
        /// Holds only frames made by this panel's CreateShape; a frame found through
        /// ShapeFrame.Find but made elsewhere is not stored, so UpdateShapeColor does not redraw
        /// it.
        /// </summary>
        private ShapeFrame m_shape;

        private int m_currentShapeId;

        /// <summary>
        /// Prefab and container names are equal, so Find by prefab name matches the instance Create
        /// renamed.
        /// </summary>
        private const string PREFAB_NAME_TABLET = "ShapePanelTablet";
        private const string PREFAB_NAME_PHONE = "ShapePanelPhone";

		private const string CONTAINER_NAME_TABLET = "ShapePanelTablet";
        private const string CONTAINER_NAME_PHONE = "ShapePanelPhone";

        private string m_openShapePanelTweenId = "openShapePanel";
        private string m_closeShapePanelTweenId = "closeShapePanel";

        #region PUBLIC METHODS
        /// <summary>
        /// Creates the panel.
        /// </summary>
        /// <param name="parent">Parent.</param>
        public static ShapePanel Create(Transform parent)
        {
            var prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;
            var containerName = QualityManager.GetDeviceType() == HandheldType.PHONE ? CONTAINER_NAME_PHONE : CONTAINER_NAME_TABLET;

            var go = Object.Instantiate(Resources.Load(prefabName)) as GameObject;
            go.name = containerName;
            go.transform.SetParent(parent, false);
            var panel = go.GetComponent<ShapePanel>();
            return panel;
        }

        /// <summary>
        /// Gets a ShapePanel from the scene.
        /// </summary>
        public static ShapePanel Find()
        {
            // GameObject.Find skips inactive objects, so this yields null while the panel is
            // closed.
            var prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;

            var go = GameObject.Find(prefabName);
            ShapePanel panel = null;
            if (go != null)
            {
                panel = go.GetComponent<ShapePanel>();
            }

            return panel;
        }
        #endregion

        #region COMMON METHODS
        public override void Awake()
        {
            base.Awake();

            // Panel-specific ids keep shape panel tweens from cancelling the line panel's.
            setTweenIds(m_openShapePanelTweenId, m_closeShapePanelTweenId);
            ClearSelectedToolFrame();
        }

        public override void Start()
        {
            base.Start();

            // Starts hidden with m_isOpen false, ready for the first OpenPanel.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the panel.
        /// </summary>
        public override void OpenPanel()
        {
            base.OpenPanel();
        }
		
		/// <summary>
		/// Closes the panel.
		/// </summary>
		public override void ClosePanel()
		{
			base.ClosePanel();
		}

        /// <summary>
        /// Clear all tool frames.
        /// </summary>
        public void ClearSelectedToolFrame()
        {

            // A null entry in m_shapeFrameList throws here during Awake.
            foreach (GameObject frame in m_shapeFrameList)
            {
                frame.SetActive(false);
            }
        }

        /// <summary>
        /// Create a new shape tool on a button click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void OnButtonShapeClick(GameObject sender)
        {
            // A sender not in m_shapesList gives -1, which is passed on as the tool id.
            m_currentShapeId = System.Array.IndexOf(m_shapesList, sender);
            Facade.instance.Run(new SelectToolIC(m_currentShapeId));
            // The tool is selected before the frame is made or updated, so the frame reads the new
            // tool.
            if (ShapeFrame.Find() == null)
            {
                CreateShape();
            }
            else
            {
                ShapeFrame.Find().UpdateShape();
            }
            
            ClosePanel();
        }

        /// <summary>
        /// Updates the selected tool.
        /// </summary>
        public void UpdateTool(int toolId)
        {
            m_currentShapeId = toolId;
            // For example, UpdateTool(2) lights frame 2 and turns the rest off.
            SetShapeFrame(m_currentShapeId);
        }

        /// <summary>
        /// Updates the shape color.
        /// </summary>
        public void UpdateShapeColor()
        {
            // Stays null until CreateShape has run at least once.
            if (m_shape != null)
            {
                m_shape.Draw();
            }
        }

        #endregion

        #region PRIVATE METHODS
        private void SetShapeFrame(int shapeId)
        {
            for (int i = 0; i < m_shapeFrameList.Length; i++)
            {
                if (i == shapeId)
                {
                    m_shapeFrameList[i].SetActive(true);

                    // With a valid id and no frame on screen, highlighting also creates one; an id
                    // outside 0 to Length-1 hides every frame and creates nothing.
                    if (ShapeFrame.Find() == null)
                    {
                        CreateShape();
                    }
                }
                else
                {
                    m_shapeFrameList[i].SetActive(false);
                }
            }
        }

        private void SetActiveButtonDone()
        {
        	var artToolBox = ArtToolBox.Find();
        	// Only turns the done button on; an already enabled button is left as is.
        	if (!artToolBox.doneButtonEnable)
        	{
        		artToolBox.doneButtonEnable = true;
        	}
        }

        private void CreateShape()
        {
			// Parented to the panel's parent rather than the panel, so deactivating the panel on
			// close does not hide the frame.
			m_shape = ShapeFrame.Create(transform.parent, ArtToolBox.Find().ShapeFrameObject);
            var shapeFrame = m_shape;
            shapeFrame.Init();
            // Handlers attach to each newly created frame; an earlier frame keeps its own
            // subscriptions.
            shapeFrame.ButtonSet += SetActiveButtonDone;
            // Deleting the frame clears the highlights, so no shape button shows as selected.
            shapeFrame.OnDeleteFrame += ClearSelectedToolFrame;
        }

        #endregion
    }
}
