/*
 * Shows a set of drawing-tool buttons in which a button's position in the serialized arrays is its
 * tool id. Create builds the phone or tablet prefab from Resources, and Find locates it again by
 * the same container name. A click turns the button's index into currentToolId, plays that tool's
 * voiceover, sends SelectToolIC and closes the panel. UpdateTool and UpdateColor only mirror a
 * tool or colour chosen elsewhere onto the frames, the tool materials and the line images.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.ArtActivities.UI
{
	public class ToolPanel : ArtToolBoxPanelBase
	{
		private const string PREFAB_NAME_TABLET =  "ToolPanelTablet";
		private const string PREFAB_NAME_PHONE =  "ToolPanelPhone";
		private const string CONTAINER_NAME_TABLET =  "ToolPanelTablet";
		private const string CONTAINER_NAME_PHONE =  "ToolPanelPhone";
		
		[SerializeField]
		private NavigationSwipableScrollList m_HandModeNavigationList;
		[SerializeField]
		private GameObject[] m_toolsList;
		[SerializeField]
		private Image[] m_toolsImageList;
		[SerializeField]
		private GameObject[] m_toolsFrameList;
		[SerializeField]
		private Image[] m_toolsImageLinesList;
		
		private string m_openToolPanelTweenId = "openToolPanel";
		private string m_closeToolPanelTweenId = "closeToolPanel";
		
		public int currentToolId {get;set;}
		
		public NavigationSwipableScrollList ColorModeNavigationList{get{return m_HandModeNavigationList;} set{m_HandModeNavigationList = value;}}
		
		public static ToolPanel Create(Transform parent)
		{
			// The container name must match what Find searches for, so the prefab and container
			// names switch from tablet to phone together.
			string prefabName = PREFAB_NAME_TABLET;
			string containerName = CONTAINER_NAME_TABLET;
			
			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				prefabName =  PREFAB_NAME_PHONE;
				containerName = CONTAINER_NAME_PHONE;
			}
			
			GameObject container = Instantiate(Resources.Load(prefabName)) as GameObject;
			container.name = containerName;
			container.transform.SetParent(parent,false);
			
			ToolPanel toolPanel = container.GetComponent<ToolPanel>();
			return toolPanel;
		}
		
		public static ToolPanel Find()
		{
			string containerName = CONTAINER_NAME_TABLET;
			if (QualityManager.GetDeviceType () == HandheldType.PHONE) 
			{
				containerName = CONTAINER_NAME_PHONE;
			}
			// GameObject.Find only sees active objects, and Start deactivates this panel, so Find
			// returns null while the panel is inactive.
			GameObject container = GameObject.Find(containerName);
			ToolPanel toolPanel = null;
			if(container != null)
			{
				toolPanel = container.GetComponent<ToolPanel>();
			}
			return toolPanel;
		}
		
		public override void Awake()
        {
			// The frames are cleared here so that no tool looks selected until UpdateTool is
			// called.
			base.Awake();
            setTweenIds(m_openToolPanelTweenId, m_closeToolPanelTweenId);
			ClearSelectedToolFrame();
			MaterialInitialization();
        }
		
		public override void Start()
		{
			base.Start();
			gameObject.SetActive(false);
		}
		
		public override void OpenPanel()
		{
			base.OpenPanel();
		}

		public override void ClosePanel ()
		{
			base.ClosePanel();
		}
		
		#region toolPanelAction
		public void ClearSelectedToolFrame()
		{
			foreach (GameObject frame in m_toolsFrameList)
			{
				frame.SetActive(false);
			}
		}
		
		public void OnButtonToolClick(GameObject sender)
		{
			// If sender is not in m_toolsList, the loop leaves currentToolId at its previous
			// value, and that older id is then announced and selected.
			for(int i = 0; i < m_toolsList.Length; i++)
			{
				if(m_toolsList[i] == sender)
				{
					currentToolId = i;
					break;
				}
			}
			
			ArtToolBox.Find().PlayVO(GetSoundIDByToolId(currentToolId));
			Facade.instance.Run(new SelectToolIC(currentToolId));
			ClosePanel();
		}
		
		public void UpdateTool(int toolId)
		{
			currentToolId = toolId;
			SetToolFrame(toolId);
		}
		
		public void UpdateColor(Color color)
		{
			foreach(Image toolImage in m_toolsImageList)
			{
				if(toolImage.material != null)
				{
					// The tint is set through the material's _Color property, not Image.color. An
					// image without a material is logged and skipped, and the line images are
					// recoloured afterwards either way.
					toolImage.material.SetColor("_Color", color);
				}
				else
				{
					Debug.LogError("Material for drawing tool is not founded");
				}
			}
			UpadteColorForLines(color);
		}
		#endregion
		
		private void MaterialInitialization()
		{
			for (int i = 0; i < m_toolsImageList.Length; i++)
			{
				Material toolMaterial = m_toolsImageList[i].material;
				// Each material's shader is replaced by whatever Shader.Find returns for that
				// shader's own name.
				toolMaterial.shader = Shader.Find(toolMaterial.shader.name);
			}
		}
		
		private void SetToolFrame(int toolId)
		{
			// Exactly one frame is lit when toolId is in range, and an id outside 0..Length-1
			// turns every frame off.
			for (int i = 0; i < m_toolsFrameList.Length; i++)
			{
				if(i == toolId)
				{
					m_toolsFrameList[i].SetActive(true);
				}
				else
				{
					m_toolsFrameList[i].SetActive(false);
				}
			}
		}
		
		private void UpadteColorForLines(Color color)
		{
			foreach(Image line in m_toolsImageLinesList)
			{
				if(line != null)
				{
					line.color = color;
				}
				else
				{
					Debug.LogError("Image for line is not founded");
				}
			}
		}
		
		private string GetSoundIDByToolId(int toolID)
		{
			string soundId = string.Empty;
			
			// The ids follow the order of m_toolsList, from 0 (pencil) to 5 (eraser), and any
			// other id returns string.Empty.
			switch (toolID) 
			{
			case 0:
				soundId = "pencil";
				break;
			case 1:
				soundId = "felttip";
				break;
			case 2:
				soundId = "brush";
				break;
			case 3:
				soundId = "marker";
				break;
			case 4:
				soundId = "crayon";
				break;
			case 5:
				soundId = "eraser";
				break;
			default:
				break;
			}
			
			return soundId;
		}
	}
}
