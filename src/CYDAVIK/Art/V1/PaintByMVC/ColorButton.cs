/*
 * A palette swatch. A click runs a select-color command and a color-audio command through the
 * Facade. As a SelectColorOC listener, it shows its back image only when the newly selected color
 * equals its own. Create instantiates one of two Resources prefabs, chosen by wordsPrefab, then
 * sets its color, label and font size. The label Text is looked up among the children if it was
 * not assigned in the inspector.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.CompilerServices;
using DG.Tweening;

namespace CYDAVIK.Art.V1.PaintByMVC
{	
	public class ColorButton : MonoBehaviour,
		IMonoListener<SelectColorOC>
	{
		[SerializeField] public Color color;
		[SerializeField] private Image m_backImage;
		[SerializeField] private Image m_image;
		[SerializeField] private Text m_colorLabel;

		private string m_prefabName;

		public static string PREFAB_NAME = "ColorButton";
		public static string WORDS_PREFAB_NAME = "ColorButtonWords";
		public int id{ get; set; }

		public void Awake()
		{
			// GetComponentInChildren also checks this object itself, so the first Button found
			// here or below gets the click listener.
			var t = base.gameObject.GetComponentInChildren<Button>();
			t.onClick.AddListener( OnClick );
		}

		public void SetText( string text )
		{
			if( m_colorLabel != null )
			{
				m_colorLabel.text = text;
			}
			else // find the color label in the children
			{
				// The found Text is cached in m_colorLabel, so the later font-size methods reuse
				// it.
				m_colorLabel = base.gameObject.GetComponentInChildren<Text>();
				m_colorLabel.text = text;
			}
		}

		public int GetFontSizeUsedForBestFit()
		{
			// The best-fit size is measured in scaled canvas pixels. Dividing by scaleFactor
			// converts it back to canvas units, rounded up: 33 at scale 1.5 gives 22.
			return Mathf.CeilToInt( m_colorLabel.cachedTextGenerator.fontSizeUsedForBestFit / m_colorLabel.canvas.scaleFactor ); 
		}

		public void SetMaxFontSizeUsedForBestFit ( int fontSize )
		{
			m_colorLabel.resizeTextMaxSize = fontSize;
		}

		public void SetColor( Color color )
		{
			this.color = color;
			m_image.color = color;
		}
		
		public void SetFontSize( int fontSize )
		{
			m_colorLabel.fontSize = fontSize;
		}
		
		public static ColorButton Create( Color col, string label, int fontSize, int id, AssetBundle assetBundle, bool wordsPrefab)
		{
			string prefabName = wordsPrefab ? WORDS_PREFAB_NAME : PREFAB_NAME;

			GameObject colorButtonObject = null;
			colorButtonObject = GameObject.Instantiate( Resources.Load<GameObject>( prefabName ) );

			if( colorButtonObject == null )
			{
				Debug.LogError("Can't instantiate ColorButton. Creation failed.");
				return null;
			}

			ColorButton colorButton = colorButtonObject.GetComponent<ColorButton>();

			if( colorButton == null )
			{
				Debug.LogError("Prefab ColorButton corrupted. Creation failed.");
				return null;
			}

			colorButton.SetColor( col );
			// Underscores in palette names become spaces, so "light_blue" shows as "light blue".
			colorButton.SetText( label.Replace( '_', ' ' ) );
			colorButton.SetFontSize( fontSize );
			colorButton.id = id;
			return colorButton;
		}

		public void OnClick()
		{
			Facade.instance.Run(new SelectColorIC(0, color));
			Facade.instance.Run(new PaintByPlayColorAudioIC(color));
		}

		public float HandleOC( SelectColorOC command )
		{
			// Every listening button receives the command, so non-matching buttons hide their
			// highlight and it follows the current selection.
			m_backImage.enabled = color == command.newColor;
			return 0.0f;
		}

	}
}
