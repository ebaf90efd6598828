/*
 * Represents one subcategory button on a subject page. Configure binds a navigation node and
 * subcategory data, writes and retranslates the label, and clears the selection. Holding for
 * MAX_TAP_DURATION raises SubcategoryPlaySound, while a shorter tap raises SubcategoryClicked and
 * then selects this subcategory. Selection only recolours the label and its image; deselecting
 * other subcategories is left to the event's handlers. Activities collects the activity tiles that
 * belong to this subcategory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Utils;
using System.Collections;
using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;

namespace CYDAVIK.SubjectPage
{
	public class SubjectPageSubCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		//-------------------------
		// Events
		//-------------------------
		public event System.Action<SubjectPageSubCategory> SubcategoryClicked;
		public event System.Action<SubjectPageSubCategory> SubcategoryPlaySound;

		//--
		// Constants
		//--
		private static readonly Color SelectColor = new Color32(0x01, 0x7B, 0xFC, 0xFF);
		/// <summary>
		/// Same colour as SelectColor with reduced alpha, so deselected labels appear faded.
		/// </summary>
		private static readonly Color DeselectedColor = new Color32(0x01, 0x7B, 0xFC, 0xB4);
		private static readonly float MAX_TAP_DURATION = 0.5f;

		//-------------------------
		// Public Properties
		//-------------------------
		public string PageID { get; private set; }
		/// <summary>
		/// Created in Awake and filled through AddActivity.
		/// </summary>
		public List<Classroom.SubjectPage.ActivityButton> Activities { get; private set; }
		public Classroom.SubjectPage.NavigationNode NavigationNode {
			get { return m_navigationNode; }
		}
		public string SubcategoryName {
			get {
				if(m_subcategoryData == null)
					return string.Empty;
				return m_subcategoryData.m_label;
			}
		}
		public string AnalyticsID
		{
			get 
			{ 
				if(m_subcategoryData == null)
					return string.Empty;
				return m_subcategoryData.m_analyticsKeys; 
			}
		}
		public bool Selected
		{
			get { return m_selected; }
		}
		public string APIKey
		{
			get 
			{ 
				if(m_subcategoryData == null)
					return string.Empty;
				return m_subcategoryData.m_apiKeys; 
			}
		}

		//--
		// Inspector
		//--
		[TranslationKeyIsValueInInspector]
		[SerializeField] private TextMeshProUGUI m_categoryText;
		[SerializeField] private Image m_categoryTextImage;
		[SerializeField] private Button m_categoryButton;

		//--
		// Privates
		//--
		private Classroom.SubjectPage.NavigationNode m_navigationNode;
		private SubjectPageSubcategoryData m_subcategoryData;
		private bool m_selected;
		private Coroutine m_rolloverCoroutine;

		private void Awake()
		{
			if(m_categoryText == null)
				Debug.LogError("Category text field reference not set! GameObject: " + name);
			if(m_categoryButton != null)
				m_categoryButton.onClick.AddListener(OnSubcategoryButtonClicked);
			else
				Debug.LogError("Category button reference not set! GameObject: " + name);

			Activities = new List<Classroom.SubjectPage.ActivityButton>();
		}

		private void OnDestroy()
		{
			if(m_categoryButton != null)
			{
				m_categoryButton.onClick.RemoveListener(OnSubcategoryButtonClicked);
			}
		}

		public void Configure(Classroom.SubjectPage.NavigationNode navigationNode, SubjectPageSubcategoryData subcatgoryData, Language language, MarketLocation market)
		{
			// With either argument null, the previous bindings and label stay, but the selection
			// is still cleared.
			if(navigationNode != null && subcatgoryData != null)
			{
				m_navigationNode = navigationNode;
				m_subcategoryData = subcatgoryData;
				m_categoryText.text = subcatgoryData.m_label;
				// Retranslates after the label text is replaced, when the label carries the
				// subject-pages translation component.
				TextToTranslate_SubjectPages textToTranslate = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
				if(textToTranslate != null)
				{
					textToTranslate.RefreshDumpKeyAndTranslate();
				}
				this.PageID = navigationNode.m_pageId;
			}

			SelectSubcategory(false);
		}

		public void SelectSubcategory(bool select = true)
		{
			if(m_categoryText != null)
				m_categoryText.color = (select) ? SelectColor : DeselectedColor;
			if(m_categoryTextImage != null)
				m_categoryTextImage.color = (select) ? SelectColor : DeselectedColor;
			m_selected = select;
		}

		public bool IsSubcategory(string apiKey)
		{
			// Exact string comparison against the bound data's API key, so Configure must have run
			// with data first.
			return m_subcategoryData.m_apiKeys == apiKey;
		}

		public void AddActivity(Classroom.SubjectPage.ActivityButton button)
		{
			// The list exists only after Awake, so an earlier call adds nothing.
			if(this.Activities != null)
			{
				this.Activities.Add(button);
			}
		}

		private void OnSubcategoryButtonClicked()
		{
			// Null means the hold delay already raised the sound, so the click is ignored; after a
			// short tap StopRollOverAudioRoutine leaves the field set, letting the click through.
			if(m_rolloverCoroutine == null)
				return;
			
			if(SubcategoryClicked != null)
				SubcategoryClicked(this);
			// Handlers run before this subcategory marks itself selected.
			SelectSubcategory();
		}

		private IEnumerator PlayRollOverAudio()
		{
			yield return new WaitForSeconds(MAX_TAP_DURATION);
			if(SubcategoryPlaySound != null)
			{
				SubcategoryPlaySound(this);
			}
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine()
		{
			if(m_rolloverCoroutine != null)
			{
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}
    
	    public void OnPointerExit(PointerEventData eventData)
	    {
			StopRollOverAudioRoutine();
	    }
	}
}
