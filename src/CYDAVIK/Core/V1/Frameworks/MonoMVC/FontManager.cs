/*
 * Scene singleton that maps fonts and font textures by asset name, built once in Awake from two
 * inspector lists, and returns the default font or texture whenever a lookup fails. instance is
 * assigned only in Awake, so it is null until this component wakes.
 */
using UnityEngine;
using System.Collections.Generic;
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC{
	public class FontManager : MonoBehaviour
	{
		#region singleton
		public static FontManager instance{ get; private set; }
		#endregion
		[SerializeField]
		protected Font 		m_defaultFont;
		[SerializeField]
		protected Texture2D m_defaultFontTexture;
		[SerializeField]
		protected List<Font> m_fonts;
		[SerializeField]
		protected List<Texture2D> m_fontTextures;

		protected Dictionary<string, Font> m_fontMap;
		protected Dictionary<string, Texture2D> m_fontTextureMap;
		#region unity versions
		void Awake(){
			instance = this;
			Init();
		}
		#endregion
		/// <summary>
		/// m_fonts and m_fontTextures are parallel lists: index i pairs a font with its texture, so
		/// the texture list needs at least as many entries as m_fonts, and textures past that count
		/// are never mapped. A null font also skips its texture. A duplicate font name keeps the
		/// first font but still maps its texture.
		/// </summary>
		void Init(){
			m_fontMap = new Dictionary<string, Font>();
			m_fontTextureMap = new Dictionary<string, Texture2D>();

			for (int i = 0; i < m_fonts.Count; i++) {
				Font		font = m_fonts[i];
				if(font == null){
					Debug.LogError("Null font in FontManager index=" + i);
					continue;
				}
				
				if(m_fontMap.ContainsKey(font.name)){
					Debug.LogError("Two protoView with sane protoiId found protoId = " + font.name + " (second object will be ignored obj)");
				}else{
					m_fontMap.Add(font.name, font);
				}

				
				Texture2D	fontTexture = m_fontTextures[i];
				if(fontTexture == null){
					Debug.LogError("Null font in FontManager index=" + i);
					continue;
				}
				
				if(m_fontTextureMap.ContainsKey(fontTexture.name)){
					Debug.LogError("Two fontTexture with sane name found protoId = "+ fontTexture +" (second object will be ignored obj= )");
					continue;
				}
				m_fontTextureMap.Add(fontTexture.name, fontTexture);
			}
		}

		/// <summary>
		/// A null or unknown name logs an error and falls back to m_defaultFont.
		/// </summary>
		public Font GetFont(string name = null){
			if(name != null && m_fontMap.ContainsKey(name)){
				return m_fontMap[name];
			}
			
			Debug.LogError("Try to get font with name = " + name + " but font with name not found in ProtoViewFactory");
			return m_defaultFont; 
		}

		public Texture2D GetFontTexture(string name = null){
			if(name != null && m_fontTextureMap.ContainsKey(name)){
				return m_fontTextureMap[name];
			}
			
			Debug.LogError("Try to get font texture with name = " + name + " but font texture with name not found in ProtoViewFactory");
			return m_defaultFontTexture; 
		}

		public Font GetDefaultFont(){
			return m_defaultFont;
		}

		/// <summary>
		/// name is ignored; this always returns the default texture.
		/// </summary>
		public Texture2D GetDefaultFontTexture(string name = null){
			return m_defaultFontTexture;
		}
	}
}
