/*
 * A coloured highlight bar placed on a page, whose foreground image fill acts as a progress value.
 * Create instantiates the shared prefab under the page object, keeping its local layout.
 * Initialize then sizes the bar from a JSON box and colours it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.Highlight
{
	public class Highlight : MonoBehaviour 
	{
		public const string PREFAB_NAME = "highlight_prefab_bookplayer";
		private const string INSTANCE_NAME = "Highlight";
        private const string UI_BUNDLE_NAME = "book_engine_ui.unity3d";

		public Image m_highlightForeground;
		private int m_index;



		public static Highlight Create(GameObject pageObj)
		{
			GameObject _obj = UnityEngine.Object.Instantiate(UIMainManager.m_uiPrefabs.m_uiHighlight) as GameObject;
			_obj.transform.SetParent(pageObj.transform, false);
			_obj.name = INSTANCE_NAME;
			return _obj.GetComponent<Highlight>();
		}



		public void Initialize(JsonBox box, int initialPos, float time, Color p_color, int p_index = -1)
		{
			m_index = p_index;
			// Y is negated, so a box's downward Y becomes a negative anchored offset.
			GetComponent<RectTransform>().anchoredPosition = new Vector2(initialPos, -box.Y);
			// The bar runs from initialPos to the box's right edge. For example, X=100, Width=50
			// and initialPos=40 give a width of 110.
			GetComponent<RectTransform>().sizeDelta = new Vector2(box.X - initialPos + box.Width, box.Height);
			m_highlightForeground.color = p_color;
			// New highlights start fully filled.
			SetHighlightProgress(1);
		}



		public void SetHighlightProgress(float value)
		{
			m_highlightForeground.fillAmount = value;
		}



		// INDEX PROPERTY
		public int Index
		{
			get{ return m_index; }
		}
		// INDEX PROPERTY
	}
}
