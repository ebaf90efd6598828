/*
 * Line-style picker panel, built from a phone or tablet prefab, that opens and closes through
 * ArtToolBoxPanelBase. A button click sends that button's index in m_linesList as a SelectToolIC
 * and closes the panel. UpdateTool moves the highlight frame to a given index, and UpdateColor
 * tints every Image below each line button. Awake sets panel-specific tween ids and hides all
 * frames; Start deactivates the object so the panel starts closed.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
	/// <summary>
	/// Line panel.
	/// </summary>
	public class LinePanel :  ArtToolBoxPanelBase
	{
		/// <summary>
		/// Parallel arrays: button i selects line tool i and frame i highlights it.
		/// </summary>
		[SerializeField] private GameObject[] m_linesList;
		[SerializeField] private GameObject[] m_linesFrameList;
		
		private int m_currentLineId;
		
		/// <summary>
		/// Prefab and container names are equal, so Find, which searches by prefab name, matches
		/// the instance Create renamed.
		/// </summary>
		private const string PREFAB_NAME_TABLET = "LinePanelTablet";
        private const string PREFAB_NAME_PHONE = "LinePanelPhone";
		
		private const string CONTAINER_NAME_TABLET = "LinePanelTablet";
        private const string CONTAINER_NAME_PHONE = "LinePanelPhone";
		
		private string m_openLinePanelTweenId = "openLinePanel";
		private string m_closeLinePanelTweenId = "closeLinePanel";
		
		#region PUBLIC METHODS
		/// <summary>
		/// Creates the line panel.
		/// </summary>
		/// <param name="parent">Parent.</param>
		public static LinePanel Create(Transform parent)
		{
			// Phone devices get the phone prefab; every other device type gets the tablet one.
			var prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;
			var containerName = QualityManager.GetDeviceType() == HandheldType.PHONE ? CONTAINER_NAME_PHONE : CONTAINER_NAME_TABLET;
			
			var go = Object.Instantiate(Resources.Load(prefabName)) as GameObject;
			go.name = containerName;
			go.transform.SetParent(parent, false);
			var panel = go.GetComponent<LinePanel>();
			return panel;
		}
		
		/// <summary>
		/// Gets a LinePanel from the scene.
		/// </summary>
		public static LinePanel Find()
		{
			var prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? PREFAB_NAME_PHONE : PREFAB_NAME_TABLET;
			
			// GameObject.Find returns only active objects, so while the panel is closed and
			// deactivated this yields null.
			var go = GameObject.Find(prefabName);
			LinePanel panel = null;
			if (go != null)
			{
				panel = go.GetComponent<LinePanel>();
			}
			
			return panel;
		}
		#endregion
		
		#region COMMON METHODS
		
		public override void Awake()
		{
			base.Awake();		
			// Replaces the base defaults after base.Awake so line panel tweens do not cancel the
			// shape panel's.
			setTweenIds(m_openLinePanelTweenId, m_closeLinePanelTweenId);
			ClearSelectedToolFrame();
		}
		
		public override void Start()
		{
			base.Start();
			
			// Leaves m_isOpen false and the object hidden, so the first OpenPanel call goes
			// through.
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
		#endregion
		
		#region PRIVATE METHODS
		/// <summary>
		/// Clear all tool frames.
		/// </summary>
		public void ClearSelectedToolFrame()
		{
			
			// Every entry must be assigned; a null entry throws here during Awake.
			foreach (GameObject frame in m_linesFrameList)
			{
				frame.SetActive(false);
			}
		}
		
		/// <summary>
		/// Create a new line tool on a button click.
		/// </summary>
		/// <param name="sender">Sender.</param>
		public void OnButtonLineClick(GameObject sender)
		{
			// A sender not in m_linesList gives -1, which is then sent as the tool id.
			m_currentLineId = System.Array.IndexOf(m_linesList, sender);
			Facade.instance.Run(new SelectToolIC(m_currentLineId));
			// Closes right after selecting, so a click both selects and dismisses.
			ClosePanel();
		}
		
		/// <summary>
		/// Updates the selected tool.
		/// </summary>
		public void UpdateTool(int toolId)
		{
			m_currentLineId = toolId;
			// An id outside 0 to Length-1, such as -1, turns every frame off.
			SetLineFrame(toolId);
		}

		/// <summary>
		/// When the color is changed, update the color of each line toolbutton.
		/// </summary>
		public void UpdateColor(Color color)
		{
			foreach (GameObject line in m_linesList)
			{
				FindImage(line, color);
			}
		}
		
		/// <summary>
		/// Recurses depth-first through all descendants and tints each Image found; the Image on
		/// parent itself is left unchanged.
		/// </summary>
		private void FindImage(GameObject parent, Color color)
		{
			int childCount = parent.transform.childCount; 
			for (int i = 0; i < childCount; i++)
			{
				var go = parent.transform.GetChild(i).gameObject;
				var goImage = go.GetComponent<UnityEngine.UI.Image>();
				if (goImage != null)
				{
					goImage.color = color;
				}
				FindImage(go, color);
			}
		}
		
		private void SetLineFrame(int lineId)
		{
			for (int i = 0; i < m_linesFrameList.Length; i++)
			{
				if (i == lineId)
				{
					m_linesFrameList[i].SetActive(true);
				}
				else
				{
					m_linesFrameList[i].SetActive(false);
				}
			}
		}
		#endregion
	}
}
