/*
 * Keeps one scene-wide holder of tool mask textures and an opacity mask, located by the name of
 * its container GameObject. Create returns the existing instance or builds a new named GameObject
 * for it. Initialize must run before maskTextures or opacityMask are read, since both stay null
 * until then.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	public class ToolMasksController : MonoBehaviour 
	{
		private const string CONTAINER_NAME = "ToolMasksController";

		public const string TOOL_MASKS_BUNDLE_ID = "toolmasks";

		public const string TOOL_MASKS_INSIDE_JSON = "toolMasks";
		private TextureFillInfoContainer m_masksTextures;

		private Texture2D m_opacityMask;

		public TextureFillInfoContainer maskTextures { get { return m_masksTextures; } }

		public Texture2D opacityMask { get { return m_opacityMask; } }


		/// <summary>
		/// Because Create goes through Find, the missing-controller warning is logged even on the
		/// call that creates it.
		/// </summary>
		public static ToolMasksController Create()
		{
			ToolMasksController controller = ToolMasksController.Find ();
			if (controller == null) 
			{
				GameObject log = new GameObject();
				log.name = CONTAINER_NAME;
				controller = log.AddComponent<ToolMasksController>();
			}

			return controller;
		}


		public static ToolMasksController Find()
		{
			// GameObject.Find only sees active objects, so a deactivated container counts as
			// absent.
			GameObject obj = GameObject.Find (CONTAINER_NAME);
			ToolMasksController controller = null;
			if(obj != null)
			{
				controller = obj.GetComponent<ToolMasksController>();
			}
			else
			{
				Debug.LogWarning("ToolMasksController not created! Create it using Create method");
			}

			return controller;
		}

		[System.Obsolete("You should not use this initialize anymore. This class should not contain references to other git repositories. Right now, this method does nothing. It was kept to avoid compiler errors. Use Initialize(List<string> toolMasksNames, List<Texture2D> textures, Texture2D opacityMask) instead.")]
		public void Initialize()
		{
			
		}

		public void Initialize(List<Texture2D> textures, Texture2D opacityMask)
		{
			// Each call replaces the previous container. The first argument counts from 1, so
			// textures[0] gets 1 and textures[2] gets 3, all unrotated.
			m_masksTextures = new TextureFillInfoContainer();
			int count = textures.Count;
			for (int i = 0; i < count; i += 1)
			{
				Texture2D texture = textures[i];
				m_masksTextures.Add(new TextureFillInfo(i + 1, FillingTextureRotation.NO_ROTATION, texture));
			}
			m_opacityMask = opacityMask;
		}
	}
}
