using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using CYDAVIK.Classroom.SubjectPage;
using Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Settings;

using TMPro;

namespace CYDAVIK.SubjectPage
{
    public class SubjectPageCategory : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// Amount of time in seconds before we play the rollover once mouse is down
        /// </summary>
        private const float MAX_TAP_DURATION = 0.5f;

        public event Action<SubjectPageCategory> CategoryClicked;
        public event Action<SubjectPageCategory> CategoryPlaySound;

        // ===============================================
        // Fields. ================================
        [Header("Category elements")]

        // Image used as the category label text bg. We use this as the Category label select UI
        [SerializeField]
        private Image m_categoryTextImage;
        [TranslationKeyIsValueInInspector(null, null, true)]
        [SerializeField]
        private TextMeshProUGUI m_categoryText;

        [SerializeField]
        private Image m_categoryImage;
        [SerializeField]
        private Button m_categoryButton;

        private string m_pageID;

        // Cached to be able to get the analytics Key
        private SubjectPageCategoryData m_categoryData;

        private Coroutine m_rolloverCoroutine;

        // Category Text Colors to ID which category is selected
        private static readonly Color SelectColor = new Color32(1, 123, 252, 255);
        private static readonly Color DeselectedColor = new Color32(1, 123, 252, 128);

        // Scales of the category
        private static readonly Vector3 SelectScale = new Vector3(1.17f, 1.17f, 1);
        private static readonly Vector3 DeselectScale = new Vector3(1f, 1, 1);

        // Flag to check if we have initilized the current handheld type
        private static HandheldType s_currentHandheldType = HandheldType.NONE;

        // Audio Components
        private AudioPlayerController m_audioPlayer;

        private bool m_selected = false;

        private NavigationNode m_navigationNode;

        List<SubjectPageSubCategory> m_subCategories; 

        // Temp holder to flag if this category is selected or not, not to be use by others
        public bool selected
        {
            get
            {
                return m_selected;
            }
        }

        /// <summary>
        /// Gets the NavigationNode associated with this category.
        /// </summary>
        public NavigationNode NavigationNode
        {
            get
            {
                return m_navigationNode;
            }
        }

        public string PageID
        {
            get
            {
                return m_pageID;
            }
        }

        /// <summary>
        /// Get the list of buttons on this category
        /// </summary>
        public List<ActivityButton> Activities
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns true if this subject has subcategories
        /// </summary>
        public bool HasSubcategories
        {
            get 
            { 
                return ( m_subCategories != null && m_subCategories.Count > 0);
            }
        }

        public SubjectPageSubCategory FirstSubcategory
        {
            get
            {
                if (HasSubcategories == false)
                    return null;

                return m_subCategories[0];
            }
        }

        /// <summary>
        /// A property to quickly access the fields of the structure that contains relevant UI info about this category.
        /// </summary>
        public string CategoryName
        {
            get
            {
                if (m_categoryData == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_categoryData.m_label;
                }
            }
        }

        public string AnalyticsID
        {
            get
            {
                if (m_categoryData == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_categoryData.m_analyticsKeys;
                }
            }
        }

        public string APIKey
        {
            get
            {
                if (m_categoryData == null)
                {
                    return string.Empty;
                }
                else
                {
                    return m_categoryData.m_apiKeys;
                }
            }
        }

        public List<SubjectPageSubCategory> SubCategories
        {
            get
            {
                return m_subCategories;
            }
        }

        /// <summary>
        /// Initializes the references and the activity and subcategory lists.
        /// </summary>
        private void Awake()
        {
            if (s_currentHandheldType == HandheldType.NONE)
            {
                s_currentHandheldType = QualityManager.GetDeviceType();
            }

            if (m_categoryTextImage == null)
            {
                Debug.LogError("Category text field reference not set! GameObject: " + name);
            }

            
            if (m_categoryButton != null)
            {
                m_categoryButton.onClick.AddListener(OnCategoryButtonClicked);
            }
            else
            {
                Debug.LogError("Category button reference not set! GameObject: " + name);
            }
            

            if (m_categoryImage == null)
            {
                Debug.LogError("Category Image reference not set! GameObject: " + name);
            }

            Activities = new List<ActivityButton>();

            m_subCategories = new List<SubjectPageSubCategory>();
        }

        private void OnDestroy()
        {
            if (m_categoryButton != null)
            {
                m_categoryButton.onClick.RemoveListener(OnCategoryButtonClicked);
            }

            if (Activities != null)
            {
                Activities.Clear();
            }

            if (m_subCategories != null)
            {
                m_subCategories.Clear();
            }

        }

        /// <summary>
        /// A public function to allow the Subject Page Container to configure the Category using Subject Page Category Data.
        /// </summary>
        public void Configure(NavigationNode navigationNode, SubjectPageCategoryData categoryData, Language language)
        {
            if ((navigationNode != null) && (categoryData != null))
            {
                m_navigationNode = navigationNode;

                m_categoryData = categoryData;

                m_categoryText.text = categoryData.m_label;

                TextToTranslate_SubjectPages translator = m_categoryText.GetComponent<TextToTranslate_SubjectPages>();
                if (translator != null)
                {
                    translator.RefreshDumpKeyAndTranslate();
                }

                if (m_categoryImage != null)
                {
                    m_categoryImage.sprite = SpriteStorage.Instance[m_categoryData.m_deselectedIcon];
                    m_categoryImage.rectTransform.localScale = DeselectScale;
                }

                // Activity Data
                m_pageID = m_navigationNode.m_pageId;
            }
            SelectCategory(false);
        }

        /// <summary>
        /// A function to select or deselect this category and change the colour and scale of its label.
        /// </summary>
        public void SelectCategory(bool select = true)
        {
            if (m_categoryText != null)
            {
                m_categoryText.color = (select) ? SelectColor : DeselectedColor;

                //For phone, we actually cant alter the fonrt size, so we show and hide bg image instead
                //[for tablet, fonrt size is changed]
                if (QualityManager.GetDeviceType() == HandheldType.PHONE)
                {
                    //Show(true) or hide(false_ the visibility of the cat label bg       
                    m_categoryTextImage.enabled = select;
                }
            }

            if (m_categoryText != null && m_categoryData != null)
            {
                //Doesnt work much on Phone. the iPhone font becomes worse. so we have a new UI for Phone
                m_categoryText.rectTransform.localScale = (select) ? SelectScale : DeselectScale;
            }

            m_selected = select;
        }
        #region Activity button functions

        public void AddActivity(ActivityButton button)
        {
            if (Activities != null)
            {
                Activities.Add(button);
            }
        }
        #endregion

        #region Subcategory Functions

        public void AddSubcategory(SubjectPageSubCategory subcategory)
        {
            if (subcategory != null && m_subCategories != null)
            {
                m_subCategories.Add(subcategory);
            }
        }

        public void ShowSubcategories()
        {
            if (m_subCategories != null && m_subCategories.Count > 0)
            {
                for (int i = 0; i < m_subCategories.Count; ++i)
                {
                    SubjectPageSubCategory subcategory = m_subCategories[i];

                    if (subcategory != null)
                    {
                        subcategory.gameObject.SetActive(true);
                    }
                }
            }
        }

        public void HideSubcategories()
        {
            if (m_subCategories != null && m_subCategories.Count > 0)
            {
                for (int i = 0; i < m_subCategories.Count; ++i)
                {
                    SubjectPageSubCategory subcategory = m_subCategories[i];

                    if (subcategory != null)
                    {
                        subcategory.gameObject.SetActive(false);
                    }
                }
            }
        }
        #endregion

        public bool IsCategory(string apiKey)
        {
            return (m_categoryData.m_apiKeys == apiKey);
        }

        public bool ContainsPageID(string pageID)
        {
            bool contains = false;
            if (PageID == pageID)
            {
                contains = true;
            }
            else
            {
                if (m_subCategories != null && m_subCategories.Count > 0)
                {
                    for (int i = 0; i < m_subCategories.Count; ++i)
                    {
                        SubjectPageSubCategory subcategory = m_subCategories[i];

                        if (subcategory != null && subcategory.PageID == pageID)
                        {
                            contains = true;

                            break;
                        }
                    }
                }
            }

            return contains;
        }
        #region Events

        //################# Event Listners
        private void OnCategoryButtonClicked()
        {
            if (m_rolloverCoroutine == null)
            {
                return;
            }

            //Call event for the classroom manager
            if (CategoryClicked != null)
            {
                CategoryClicked(this);
            }

            SelectCategory();
        }

        /// <summary>
        /// Rollover audio routine
        /// </summary>
        private IEnumerator PlayRollOverAudio()
        {
            yield return new WaitForSeconds(MAX_TAP_DURATION);


            //Call event
            if (CategoryPlaySound != null)
            {
                CategoryPlaySound(this);
            }

            m_rolloverCoroutine = null;
        }

        /// <summary>
        /// Stop our play rollover audio routine
        /// </summary>
        private void StopRollOverAudioRoutine()
        {
            if (m_rolloverCoroutine != null)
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

        #endregion
    }
}
