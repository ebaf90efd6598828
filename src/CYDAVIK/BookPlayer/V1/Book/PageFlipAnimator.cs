using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayerUI.V1.Util;
using System;
using DG.Tweening;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.Utils;
using System.Collections;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.BookPlayer.V1.AssetBundle;

namespace CYDAVIK.BookPlayer.V1.Book
{
    public class PageFlipAnimator : MonoBehaviour
    {
        /// <summary>
        /// PageFlipAnimator.cs
        /// 
        /// PageFlipAnimator is responsible to update all the properties of the book during the page flip animation.
        /// It takes as parameter the progress of the page being flipped [0 - 1].
        /// 
        /// The page container is the parent of all the elements and this parent can change during the page flip.
        /// The page container rect should change during the page flip so we can make the page "look" like is bigger/smaller
        /// using the exact same image
        /// 
        /// We have different elements outside the page container and we have to update there properties on every page update.
        /// The border of the book is divided in pieces so we have a flexible border. Each piece should update its position and size
        /// during the page flip animation. There are properly 2 animators being executed:
        /// - Left Side Slide Animation
        /// - Right Side Slide Animation
        /// 
        /// To simulate the cover curvature, we apply the skew animation into the Side border pieces. The progress of the skew
        /// depends on the actual page flip.
        /// 
        /// This class is responsible also to make sure that the animations that are set on the json are loaded correctly as well.
        /// It needs to calculate which container the animation must be child of and reposition it during the page flip so it looks like
        /// the animation is part of the page. It also loads all the animations outside the visible page, to make sure that the rendering
        /// of the animation are correct and performatic.
        /// </summary>

        public enum ePageDirection
        {
            FOWARD,
            BACKWARD
        }

		public const string PREFAB_NAME = "pageflipanimator_prefab_bookplayer";
		public const string CONTAINER_NAME = "BookContainer";
		public const string INSTANCE_NAME = "PageFlipAnimatorInstance";

        public const float COVER_ORIGINAL_POSITION = -268f;
        public const float COVER_ELEVATION = 10f;

        public const float PAGE_CONTAINER_ORIGINAL_POSITION = 106f;      

        public const float MIDDLE_SPINE_ORIGINAL_POSITION = 4f;

        public const float USERNAME_ROTATION = 0.2f;
        public const float USERNAME_ROTATED_POSITION = 30f;
        public const float USERNAME_ORIGINAL_POSITION = 32f;

        public const float BORDER_HEIGHT_SMALL = 516f;
        public const float BORDER_HEIGHT_INCREASE = 4f;

        public const float SIDE_BORDER_SMALLER_WIDTH = 0f;
        public const float SIDE_BORDER_BIGGER_WIDTH = 29f;
        public const float SIDE_BORDER_ORIGINAL_X = 185f;

        public const float BOTTOM_BORDER_SMALLER_WIDTH = 407f;
        public const float BOTTOM_BORDER_BIGGER_WIDTH = 411f;
        public const float BOTTOM_BORDER_SMALLER_HEIGHT = 11f;
        public const float BOTTOM_BORDER_BIGGER_HEIGHT = 19f;

		public const float BOTTOM_BORDER_EXTRA_WIDTH = 6f;

        public const float MIDDLE_COVER_WIDTH = 22f;
      
        public const float MAX_COVER_PERPECTIVE_INC = 35f;
        
        public const float TIME_TO_FLIP_PAGE = 0.6f;

		public const float MIDLE_BORDER_ORIGINAL_HEIGHT = 544f;

        public const float INITIAL_X_COVER_BORDER_FRONT = -6f;
        public const float INITIAL_X_COVER_BORDER_BACK = 22f;

        public const float CONTAINER_POSITION_CLOSED_FRONT = -5f;
        public const float CONTAINER_POSITION_CLOSED_BACK = 22f;
        public const float CONTAINER_POSITION_FIRST_FLIP = -6f;
        public const float CONTAINER_POSITION_LAST_FLIP = 20.7f;
        public const float CONTAINER_POSITION_INITIAL = -6f;
        public const float CONTAINER_POSITION_FINAL = 18.6f;

        public Material m_material;
        public Material m_shadowMaterial;
        public Material m_NOshadowMaterial;
		public Material m_quadShadowMaterial;
		public Material m_quadNOShadowMaterial;

        public Shader m_shader;
        public Shader m_shadowShader;
        public Shader m_NOshadowShader;
		public Shader m_quadShadowShader;
		public Shader m_quadNOShadowShader;

        public GameObject m_pageLeft; 
        public GameObject m_pageLeftNew;
        public GameObject m_pageLeftAnimated;
        public GameObject m_pageHighlightContainerLeft; 
        public GameObject m_pageAnimationContainerLeft;
		public GameObject m_userName;

        public GameObject m_pageRight;
        public GameObject m_pageRightNew;
        public GameObject m_pageRightAnimated;
        public GameObject m_pageHighlightContainerRight; 
        public GameObject m_pageAnimationContainerRight;        

		public PagesLoader m_pageLoader;
		public JsonBook m_bookData;
        [HideInInspector]
        public AnimationManager m_animationManager;    

		private BookplayerAudioPlayer m_audioPlayer;
		private PageInput m_pageInput;
		private HighlightPlayer m_highlightPlayer;

        private GameObject m_pageLeftText;
        private GameObject m_pageRightText;
        private GameObject m_pageRightNewText;

        private List<BookAnimation> m_newPageRightAnimList;
        private List<BookAnimation> m_newPageLeftAnimList;        
        private List<BookAnimation> m_pageRightAnimatedAnimList;
        private List<BookAnimation> m_pageLeftAnimatedAnimList;

		private UIFooterManager m_footer;

        private bool m_draggingSlideIsFoward = false;

		public bool m_shouldPauseAfterPageFinish = false;

        BookBorderAnimator m_borderAnimator;

        [HideInInspector]
        public Skew m_coverEdgeSkew;
        private Skew m_coverBorderMiddleSkew;

        private RawImage m_coverContentsBackRawImage;
        [HideInInspector]
        public RawImage m_pageRightRawImage;
        [HideInInspector]
        public RawImage m_pageRightTextRawImage;
        [HideInInspector]
        public RawImage m_pageRightAnimatedRawImage;
        private RawImage m_pageRightAnimatedTextRawImage;
        [HideInInspector]
        public RawImage m_pageRightNewRawImage;
        [HideInInspector]
        public RawImage m_pageRightNewTextRawImage;
        [HideInInspector]
        public RawImage m_pageLeftRawImage;
        [HideInInspector]
        public RawImage m_pageLeftAnimatedRawImage;
        private RawImage m_pageLeftAnimatedTextRawImage;
        private RawImage m_pageLeftNewRawImage;

		public bool m_stopAnims = false;
		public bool m_isFlipping = false;

        public GameObject m_pageContainer = null;
        public FrontCoverController m_FrontCoverController = null;
        public BackCoverController m_BackCoverController = null;
        public GameObject m_coverBorderMiddle;
        public GameObject m_coverSpineMiddle;
        public Transform m_beforePageContainer;
        public Transform m_afterPageContainer;        
        public GameObject m_coverEdge;
        public bool m_isCoverFlip = false;

        public Sprite m_CoverImageRounded;
        public Sprite m_CoverImageNonRounded;
        private bool m_usingRoundedBorder = false;

        private string m_usernameFromUser = "";

        Coroutine m_currentOnPageChangeCoroutine = null;

        [HideInInspector]
        public float m_achoredPositionFix = 17f;

        private ePageDirection m_page_direction;

        private int m_currentFlip;

        //################################################################################
        // PageFlipAnimator : PageInput
        //################################################################################
        public PageInput PageInput
        {
			get { return this.m_pageInput; }
        }

        
        //################################################################################
        // Static Functions
        //################################################################################
        //This function creates a PageFlipAnimator instance.
        //---------------------------------------------------
		public static PageFlipAnimator Create( JsonBook p_bookData, BookplayerAudioPlayer p_audioPlayer )
		{
            //we load the animator from the list of ui prefabs that we have
            //once we instantiate it, we set the parent, reset the object
            //name and call the initialize function to setup the page flip animator
            //and then we return the instance of it.
            GameObject l_animatorObj = Instantiate( UIMainManager.m_uiPrefabs.m_uiPageFlipAnimator ) as GameObject;
            l_animatorObj.transform.SetParent( GameObject.Find( CONTAINER_NAME ).transform, false );
			l_animatorObj.name = INSTANCE_NAME;
			l_animatorObj.GetComponent<PageFlipAnimator>().Initialize( p_bookData, p_audioPlayer );
			l_animatorObj.GetComponent<BookResizer>().m_parent = GameObject.Find(CONTAINER_NAME);
			return l_animatorObj.GetComponent<PageFlipAnimator>();
        }

        
        //################################################################################
        // PageFlipAnimator : Initialize
        //################################################################################
        // p_bookData: the book json data that contains all the flow information about the book
        // p_audioPlayer: the BookplayerAudioPlayer instance responsible to play the book audio.
        //--------------------------------------------------------------------------
        //This function initialize the page flip animator and setup all the 
        //properties directly or indirectly
        //--------------------------------------------------------------------------
		public void Initialize( JsonBook p_bookData, BookplayerAudioPlayer p_audioPlayer )
		{
            m_bookData = p_bookData;
			m_audioPlayer = p_audioPlayer;

			Debug.Log ("m_bookData.Color = " + m_bookData.Color);

            if (BookContentManager.instance.IsLowEndDevice())
            {
                m_shader = null;
                m_shadowShader = null;
                m_NOshadowShader = null;
                m_quadShadowShader = null;
				m_quadNOShadowShader = null;

                
                m_material = new Material(Shader.Find("UI/Default"));                
                m_shadowMaterial = new Material(Shader.Find("UI/Default"));
                m_NOshadowMaterial = new Material(Shader.Find("UI/Default"));
            }    
            
            m_pageLeftText = m_pageLeft.transform.FindChild("PageTxt").gameObject;
            m_pageRightText = m_pageRight.transform.FindChild("PageTxt").gameObject;
            m_pageRightNewText = m_pageRightNew.transform.FindChild("PageTxt").gameObject;

            m_pageRightRawImage = m_pageRight.GetComponent<RawImage>();
            m_pageRightTextRawImage = m_pageRightText.GetComponent<RawImage>();
            m_pageRightAnimatedRawImage = m_pageRightAnimated.GetComponent<RawImage>();
            m_pageRightAnimatedTextRawImage = m_pageRightAnimated.transform.FindChild("PageTxt").GetComponent<RawImage>();
            m_pageRightNewRawImage = m_pageRightNew.GetComponent<RawImage>();
            m_pageRightNewTextRawImage = m_pageRightNewText.GetComponent<RawImage>();

            m_pageLeftRawImage = m_pageLeft.GetComponent<RawImage>();
            m_pageLeftAnimatedRawImage = m_pageLeftAnimated.GetComponent<RawImage>();
            m_pageLeftAnimatedTextRawImage = m_pageLeftAnimated.transform.FindChild("PageTxt").GetComponent<RawImage>();
            m_pageLeftNewRawImage = m_pageLeftNew.GetComponent<RawImage>();         

            m_FrontCoverController.Initialize(m_bookData, this);
            m_BackCoverController.Initialize(m_bookData, this);

            Color result = ColorUtils.HexToColor( m_bookData.Color );

            m_coverBorderMiddle.GetComponent<Image>().color = result;
            m_coverEdge.GetComponent<Image>().color = result;
            m_coverSpineMiddle.GetComponent<Image>().color = result;

            m_coverSpineMiddle.SetActive(false);

			m_usernameFromUser = UserDataManager.instance.GetCurrentUser().m_firstname;
			m_userName.GetComponent<Text>().text = m_usernameFromUser;

			m_pageLeftRawImage.material = Instantiate(m_material);
            m_pageLeft.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageLeftRawImage.material;

            m_pageLeftNewRawImage.material = Instantiate(m_material);
            m_pageLeftNew.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageLeftNewRawImage.material;

            m_pageLeftAnimatedRawImage.material = Instantiate(m_shadowMaterial);
            m_pageLeftAnimated.transform.FindChild("PageTxt").GetComponent<RawImage>().material = new Material(m_pageLeftAnimatedRawImage.material);

            m_pageRightRawImage.material = Instantiate(m_material);
            m_pageRight.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageRightRawImage.material;

            m_pageRightNewRawImage.material = Instantiate(m_material);
            m_pageRightNew.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageRightNewRawImage.material;

            m_pageRightAnimatedRawImage.material = Instantiate(m_shadowMaterial);
            m_pageRightAnimated.transform.FindChild("PageTxt").GetComponent<RawImage>().material = new Material(m_pageRightAnimatedRawImage.material);

            //if this is a IsFallback shader, then it means that this is a old Android Device and we should
            //use a version of the shader without the Hue/Saturation properties.
			if (m_pageRightAnimatedRawImage.material.GetTag("IsFallback", true, "false") == "true")
			{
                Debug.Log("############################################");
                Debug.Log("Activate FALLBACK");
                Debug.Log("Activate FALLBACK");
                Debug.Log("Activate FALLBACK");
                Debug.Log("Activate FALLBACK");
                Debug.Log("Activate FALLBACK");
                Debug.Log("Activate FALLBACK");
                Debug.Log("############################################");

                m_pageLeftRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageLeft.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageLeftRawImage.material;

                m_pageLeftNewRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageLeftNew.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageLeftNewRawImage.material;
                              
                m_pageRightRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageRight.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageRightRawImage.material;

                m_pageRightNewRawImage.material = Instantiate(m_NOshadowMaterial);
                m_pageRightNew.transform.FindChild("PageTxt").GetComponent<RawImage>().material = m_pageRightNewRawImage.material;
			}


            m_pageLoader = GetComponent<PagesLoader>();
            m_pageLoader.SetBookData(m_bookData);

            //we start with the flip animator invisible
            m_pageLeft.SetActive(false);

            //---------------------------------------------
            // Load Input Component
            //---------------------------------------------
            m_pageInput = GetComponent<PageInput>();
            m_pageInput.SetAudioPlayer(m_audioPlayer);
            m_pageInput.SetPageFlipAnimator( this );            

            //first function run
            OnPageFlipFinish(false, true);           
            
            m_pageContainer.GetComponent<Mask>().enabled = false;
            m_pageContainer.GetComponent<Image>().enabled = false;

            m_currentFlip = 0;

            m_pageRight.SetActive(false);

            GeneralUtils.SetAncPosY(m_coverBorderMiddle.GetComponent<RectTransform>(), COVER_ORIGINAL_POSITION);

            m_borderAnimator = GetComponent<BookBorderAnimator>();
            m_borderAnimator.SetLeftVisible(false);
            m_borderAnimator.SetRightVisible(true);
            m_borderAnimator.SetBottomLeftVisible(false);
            m_borderAnimator.SetBottomRightVisible(true);

            m_borderAnimator.SetBottomRightWidth(BOTTOM_BORDER_BIGGER_WIDTH);
            m_borderAnimator.SetBottomRightHeight(BOTTOM_BORDER_BIGGER_HEIGHT, m_pageRightText, 18f);
            m_borderAnimator.SetRightWidth(SIDE_BORDER_BIGGER_WIDTH);

            GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
            RectTransform l_leftShadowRect = GetComponent<ShadowAnimator>().m_leftCoverShadow.GetComponent<RectTransform>();
            l_leftShadowRect.anchoredPosition = new Vector2(20f, l_leftShadowRect.anchoredPosition.y);           

            GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
            RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
            l_rightShadowRect.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightShadowRect.anchoredPosition.y);
            l_rightShadowRect.sizeDelta = new Vector2(400f, l_rightShadowRect.sizeDelta.y);

            ResetPageShaders();

			BookplayerShaderUtils.SetFloat (m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			BookplayerShaderUtils.SetFloat (m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1);
			BookplayerShaderUtils.SetFloat (m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
			BookplayerShaderUtils.SetFloat (m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat (m_pageLeftRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

			BookplayerShaderUtils.SetFloat (m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			BookplayerShaderUtils.SetFloat (m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1);
			BookplayerShaderUtils.SetFloat (m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
			BookplayerShaderUtils.SetFloat (m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat (m_pageLeftNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

			BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);
			BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);
			BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
			BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

			BookplayerShaderUtils.SetFloat (m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);
			BookplayerShaderUtils.SetFloat (m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);
			BookplayerShaderUtils.SetFloat (m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMaxDist, 0.029f);
			BookplayerShaderUtils.SetFloat (m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat (m_pageRightNewRawImage.materialForRendering, BookplayerShaderUtils.m_spMinReduction, 0.02f);

            m_coverEdgeSkew = m_coverEdge.GetComponent<Skew>();
            m_coverBorderMiddleSkew = m_coverBorderMiddle.GetComponent<Skew>();

            m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION, 0f);

            RectTransform l_coverEdgeRect = m_coverEdge.GetComponent<RectTransform>();
            l_coverEdgeRect.pivot = new Vector2(0.5f, 0.5f);
            l_coverEdgeRect.anchorMin = new Vector2(1f, 0.5f);
            l_coverEdgeRect.anchorMax = new Vector2(1f, 0.5f);

            UpdateCoverSprite(0,true);
        }

        void Start()
        {
            Vector2 l_anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
            float l_scale = GetComponent<RectTransform>().localScale.x;
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-190f * l_scale + 20f, l_anchoredPosition.y);
        }           

        //AnimationManager : animationManager
        //---------------------------------------------
        //This function provides access to the animation manager instance
        //---------------------------------------------
        public AnimationManager animationManager
        {
            set {
				m_animationManager = value;
			}
        }
              
        //PageFlipAnimator : CurrentFlip
        //---------------------------------------------
        //This function provides access to the current flip value (0 to totalTime/2)
        //---------------------------------------------
        public int CurrentFlip
        {
            get {
				return m_currentFlip;
			}
        }                


        //HighlightPlayer : SetHighlightPlayer
        //---------------------------------------------
        //This function sets the highlight player instance into the page flip
        //we need it to make sure that we reset the state of the highlights during the page flip and update
        //them based on the current settings---------------------------------------------
        public void SetHighlightPlayer(HighlightPlayer player)
        {
            m_highlightPlayer = player;
        }

        //UIFooterManager : SetFooter
		//---------------------------------------------
        //This function sets the UI Footer into this class so we can access it when needed
		//---------------------------------------------
		public void SetFooter( UIFooterManager p_footer )
		{
			m_footer = p_footer;
		}

        //---------------------------------------------
        //This function is responsible to update the full animator when we re-position the
        //page slider. It will make sure to flip the page to the correct position or cancel the input
        // and continue with the rest of the page book update.
        //---------------------------------------------
        public void UpdateTime(float p_time, bool p_fromAudioPlayer){

				if (!p_fromAudioPlayer && !m_footer.m_audioSlider.m_changingScrubber)
				{
					m_pageInput.EndDrag ();
				}

				int l_page = BookUtils.GetCurrentFlipByTime (m_bookData, p_time);

				//If time value is from the audio player
				if (p_fromAudioPlayer)
				{
                    //we should only process this during the book play (not on pause)
                    if (m_audioPlayer.isPlaying)
                    {
                        if (l_page > m_currentFlip)
                        {
                            if (VerifyPauseAfterPage())
                            {
                                return;
                            }

                            m_currentFlip = l_page - 1;
                            OnPageRightClick();

                            m_audioPlayer.m_pausedByPageFlip = true;
                            m_pageInput.Changing = true;

                            FinishPageChange(0, () =>
                            {
                                m_pageInput.Changing = false;
                            }, false);
                        }
                        else if (l_page < m_currentFlip)
                        {
                            m_currentFlip = l_page + 1;
                            OnPageLeftClick();

                            m_audioPlayer.m_pausedByPageFlip = true;
                            m_pageInput.Changing = true;

                            FinishPageChange(0, () =>
                            {
                                m_pageInput.Changing = false;
                            }, false);
                        }
                    }
				}
				else //If time value is from the time slider
				{
                    if (m_currentFlip != l_page)
                    {
                        if (m_currentFlip > l_page)
                        {
                            m_draggingSlideIsFoward = false;
                        }
                        else
                        {
                            m_draggingSlideIsFoward = true;
                        }
                    }
                        

                    m_currentFlip = l_page;

					OnPageFlipFinish(false, p_fromAudioPlayer);

                    m_pageLoader.LoadCurrentPagesByFlipCount(m_currentFlip);
                    UpdatePageState();

					GetComponent<ShadowAnimator>().GoToFinalPosition( m_currentFlip, m_bookData.Pages.Length / 2);

                    VerifyBookPosition(1f, m_draggingSlideIsFoward);
                }
        }

		public bool VerifyPauseAfterPage()
		{
			if (m_shouldPauseAfterPageFinish && !m_audioPlayer.m_disablePauseAfterPage)
			{
				if (m_audioPlayer.IsAudioPlaying ())
				{
					m_audioPlayer.Pause (false);

					if (m_bookData.Pages [m_currentFlip * 2].BreakPos != null)
					{
						m_highlightPlayer.UpdateHighlights(m_bookData.Pages [m_currentFlip * 2].BreakPos.Value * 0.999f);
					}
				}
				return true;
			}
			return false;
		}

        public void VerifyBookPosition(float p_coverProgress, bool p_isForward = true)
        {
            RectTransform l_rt = GetComponent<RectTransform>();
            Vector2 l_anchoredPosition = l_rt.anchoredPosition;
            float l_scale = l_rt.localScale.x;
            if (m_currentFlip <= 0)
            {
                if (p_isForward)
                {
                    l_rt.anchoredPosition = new Vector2(-190f * l_scale * (1f - p_coverProgress), l_anchoredPosition.y);
                }
                else
                {
                    l_rt.anchoredPosition = new Vector2(-190f * l_scale * p_coverProgress, l_anchoredPosition.y);
                }
            }
            else if (m_currentFlip == m_bookData.Pages.Length / 2)
            {
                l_rt.anchoredPosition = new Vector2(190f * l_scale * p_coverProgress, l_anchoredPosition.y);
            }
            else
            {
                if (p_isForward)
                {
                    l_rt.anchoredPosition = new Vector2(-190f * l_scale * (1f - p_coverProgress), l_anchoredPosition.y);
                }
                else
                {
                    l_rt.anchoredPosition = new Vector2(190f * l_scale * (1f - p_coverProgress), l_anchoredPosition.y);
                }
            }
        }           

		//---------------------------------------------
		//This function checks in the current flip we are showing a cover or a page with flip
		//---------------------------------------------
        private void CheckIfIsCover()
        {
            if ((m_currentFlip == 0) || (m_currentFlip == ((m_bookData.Pages.Length - 1) / 2)))
            {
                m_isCoverFlip = true;
            }
            else
            {
                m_isCoverFlip = false;
            }

        }
      

	    //---------------------------------------------
	    //This function handles the forward animation and updates all the elements required
	    //inside the UI to properly show the forward animation and update all the elements
	    //---------------------------------------------
        public bool OnPageRightClick()
        {
            //set the mask as true. No graphic element can be outside the page container
            m_pageContainer.GetComponent<Mask>().enabled = true;
            m_pageContainer.GetComponent<Image>().enabled = true;
            m_animationManager.UpdateTime(m_audioPlayer.GetCurrentAudioTime(), true);

            if (m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
            {
                m_BackCoverController.transform.SetSiblingIndex(m_afterPageContainer.GetSiblingIndex());
            }

            if (m_currentFlip == (m_bookData.Pages.Length / 2) - 2)
            {
				BookplayerShaderUtils.SetFloat(m_BackCoverController.m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);
            }

            //Get animations that are part of the current state
            m_pageRightAnimatedAnimList = null;
            m_newPageRightAnimList = null;
            if (m_currentFlip < (m_bookData.Pages.Length / 2))
            {
                //after movement
                if ((m_currentFlip > 0) && (m_currentFlip < (m_bookData.Pages.Length / 2) - 1))
                {
                    m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) + 1);
                    foreach (BookAnimation l_anim in m_pageRightAnimatedAnimList)
                    {
                        l_anim.transform.SetParent(m_pageRightAnimated.transform, false);
						l_anim.gameObject.SetActive(true);
                    }
                }
                else if (m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
                {
                    m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) - 1);
                    foreach (BookAnimation l_anim in m_pageRightAnimatedAnimList)
                    {
                        l_anim.transform.SetParent(m_pageLeftNew.transform, false);
						l_anim.gameObject.SetActive(true);
                    }
                }

                //before movement
                m_newPageRightAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) + 2);
                foreach (BookAnimation l_anim in m_newPageRightAnimList)
                {
                    l_anim.transform.SetParent(m_pageRightNew.transform, false);
					l_anim.gameObject.SetActive(true);
                }

            }

            //If this flip run over the number of flips available, we should return. We can't flip the page anymore
            if (m_currentFlip >= m_bookData.Pages.Length / 2)
            {
                return false;
            }

            ResetPageShaders();

            CheckIfIsCover();

            m_page_direction = ePageDirection.FOWARD;

            m_currentFlip++;

            m_pageRightAnimated.SetActive(true);
            m_pageRightAnimated.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);

            //Fade hightlights
            m_highlightPlayer.FadeHighlights(TIME_TO_FLIP_PAGE / 1.5f);

            //Load new pages
            if (m_isCoverFlip)
            {
                m_pageLoader.LoadFowardCover(m_currentFlip - 1, m_page_direction);
            }
            else
            {
                m_pageLoader.LoadNewPagesByFlipCount(m_currentFlip, m_page_direction);
            }

            return true;
        }

        

        //---------------------------------------------
        //This function handles the backward animation and updates all the elements required
        //inside the UI to properly show the backward animation and update all the elements
        //---------------------------------------------
        public bool OnPageLeftClick()
        {
            //set the mask as true. No graphic element can be outside the page container
            m_pageContainer.GetComponent<Mask>().enabled = true;
            m_pageContainer.GetComponent<Image>().enabled = true;
            m_animationManager.UpdateTime(m_audioPlayer.GetCurrentAudioTime(), true);

            if (m_currentFlip == 1)
            {
                m_FrontCoverController.transform.SetSiblingIndex(m_afterPageContainer.GetSiblingIndex());                
            }

            if (m_currentFlip == 2)
            {
				BookplayerShaderUtils.SetFloat(m_FrontCoverController.m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 1);
            }

            //Get animations that are part of the current state
            m_pageLeftAnimatedAnimList = null;
            m_newPageLeftAnimList = null;
            if (m_currentFlip < (m_bookData.Pages.Length / 2))
            {
                if (m_currentFlip > 1)
                {
                    m_pageLeftAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) - 2);
                    foreach (BookAnimation l_anim in m_pageLeftAnimatedAnimList)
                    {
                        l_anim.transform.SetParent(m_pageLeftAnimated.transform, false);
						l_anim.gameObject.SetActive(true);
                    }
                }

                if (m_currentFlip > 2)
                {
                    m_newPageLeftAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) - 3);
                    foreach (BookAnimation l_anim in m_newPageLeftAnimList)
                    {
                        l_anim.transform.SetParent(m_pageLeftNew.transform, false);
						l_anim.gameObject.SetActive(true);
                    }
                }
            }

            if (m_currentFlip <= 0)
            {                
                m_audioPlayer.Play();

                return false;
            }
            ResetPageShaders();

            m_currentFlip--;

            CheckIfIsCover();

            m_page_direction = ePageDirection.BACKWARD;

            //Fade hightlights
            m_highlightPlayer.FadeHighlights(TIME_TO_FLIP_PAGE / 1.5f);

            //Load new pages
            if (m_isCoverFlip)
            {
                m_pageLoader.LoadFowardCover(m_currentFlip, m_page_direction);
            }
            else
            {
                m_pageLoader.LoadNewPagesByFlipCount(m_currentFlip, m_page_direction);
            }

            return true;
        }

        //---------------------------------------------
        //This function simply reset the shader values used on every page image
        //---------------------------------------------
        public void ResetPageShaders()
        {
			LineCutterShaderUtils.ResetLineCutterShader (m_pageLeft, true);
			LineCutterShaderUtils.ResetLineCutterShader (m_pageRight, false);

			LineCutterShaderUtils.ResetLineCutterShader (m_pageLeftNew, true);
			LineCutterShaderUtils.ResetLineCutterShader (m_pageRightNew, false);

			LineCutterShaderUtils.ResetLineCutterShader (m_pageLeftAnimated, true);
			LineCutterShaderUtils.ResetLineCutterShader (m_pageRightAnimated, false);
        }

        //---------------------------------------------
        //This function is called when the page flip animation finish and the flip animation
        //is going to be completed
        // startProgress: current animation progress;
        // finish: a delegate with the action to be called after the animation finish
        // fromInput: informs if this is being called from our input actions (drag) or by
        // any other action external to this class (animation button, footer button, etc)
        //---------------------------------------------
        public void FinishPageChange(float startProgress, Action finish, bool fromInput = false)
        {
			if (!BookPlayer.PageFlipEnabled)
				startProgress = 1;
			
            m_highlightPlayer.ClearHighlights();
            
            //to make sure that we are going to stop the coroutine in case
            if (m_currentOnPageChangeCoroutine != null)
            {
                StopCoroutine(m_currentOnPageChangeCoroutine);
            }
            
            m_currentOnPageChangeCoroutine = StartCoroutine(OnPageChangeCoroutine(finish, startProgress));

            if(fromInput)
            {
				float l_page_audio_time = BookUtils.GetAudioTimeByCurrentFlip(m_bookData, m_currentFlip, m_audioPlayer.GetLenght())+PageFlipAnimator.USERNAME_ROTATION;

				if(l_page_audio_time >= m_audioPlayer.m_originalAudioTotalTime)
					l_page_audio_time = BookUtils.GetAudioTimeByCurrentFlip (m_bookData, m_currentFlip, m_audioPlayer.GetLenght());

				//do this only when the input is received                                
				m_audioPlayer.setAudioTime(l_page_audio_time);				

                float l_normalizedTime = l_page_audio_time / m_audioPlayer.m_originalAudioTotalTime;              
                

                m_audioPlayer.SetRelativePosition(l_normalizedTime);           
             

                if (m_audioPlayer.m_pausedByPageFlip && !m_audioPlayer.m_pausedByButton && ! m_audioPlayer.m_bookIsFinished)
                {
				    m_audioPlayer.Play();
                }
            }

            if (!BookPlayer.PageFlipEnabled)
            {
                VerifyBookPosition(1f, true);
                UpdateCoverSprite(1f, true);
                UpdatePageState();
            }
        }

        //---------------------------------------------
        //This coroutine use the TIME_TO_FLIP_PAGE variable to setup the total time
        //to finish the page flip and finish with the delegate action when the page flip
        //is finished
        // finish: a delegate with the action to be called after the animation finish
        //---------------------------------------------
        IEnumerator OnPageChangeCoroutine(Action finish, float startProgress = 0f)
        {
            m_isFlipping = true;

            m_pageHighlightContainerLeft.SetActive(false);
            m_pageHighlightContainerRight.SetActive(false);

			float auxProgress = startProgress;

			while (auxProgress < 1)
			{
				auxProgress += (1/TIME_TO_FLIP_PAGE) * Time.deltaTime;

				UpdateProgress (Mathf.Clamp01 (auxProgress));
				yield return null;
			}			
            
            OnPageFlipFinish();            
            
            if (finish != null)
            {
                finish();
            }
        }

        //---------------------------------------------
        //This function is called when the page flip animation is cancelled and it must go back
        //to the original position in a given amount of time.
        // startProgress: current animation progress;
        // finish: a delegate with the action to be called after the animation finish
        //---------------------------------------------
        public void CancelPageChange(float startProgress, Action finish)
        {
            StartCoroutine(OnPageChangeCancelled(startProgress, finish));
        }

        public IEnumerator OnPageChangeCancelled(float startProgress, Action finish)
        {
            m_isFlipping = true;

            if (m_page_direction == ePageDirection.BACKWARD)
            {
                while (startProgress > 0)
                {                    
                    UpdateProgressBackward(startProgress);

					startProgress -= 0.02f;
					yield return new WaitForSeconds (0.01f);
                }

				UpdateProgressBackward(0);

                m_currentFlip++;
            }
            else
            {
                while (startProgress > 0)
                {
                    UpdateProgressFoward(startProgress);

                    startProgress -= 0.02f;
                    yield return new WaitForSeconds(0.01f);
                }

				UpdateProgressFoward(0);

                m_currentFlip--;
            }

			// If audio disable pause after page
			if (!m_shouldPauseAfterPageFinish && m_audioPlayer.m_disablePauseAfterPage && !m_audioPlayer.m_bookIsFinished)
			{
				if (!m_audioPlayer.m_pausedByButton)
				{
					m_audioPlayer.Play ();
				}
			}
			else {
				float finalAudioTime = m_audioPlayer.GetCurrentAudioTime();

				if (m_audioPlayer.m_useSlowerAudio)
				{
					finalAudioTime = m_audioPlayer.GetCurrentAudioTime() * (m_audioPlayer.m_originalAudioTotalTime / m_audioPlayer.m_slowerAudioTotalTime);
				}

				m_highlightPlayer.UpdateHighlights(finalAudioTime);
			}
				

            OnPageFlipFinish( true );

                if (!m_audioPlayer.m_pausedByButton && !m_audioPlayer.m_bookIsFinished)
                {
                    m_audioPlayer.Play();
                }

            if (finish != null)
            {
                finish();
            }
        }
               

        //---------------------------------------------
        //This function is a cleanup function, it setup everything basic for the flip animation
        //to start again the next time.
        // p_cancel: define if this page was cancel and never finish or if the fade was actually triggered
		// p_fromAudioPlayer: define if this page flip was trggered by the audio position
        //---------------------------------------------
        private void OnPageFlipFinish(bool p_cancel = false, bool p_fromAudioPlayer = true)
        {           
            m_isFlipping = false;

            m_pageHighlightContainerLeft.SetActive(true);
            m_pageHighlightContainerRight.SetActive(true);

            m_pageLeft.SetActive(true);
            m_pageLeft.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            m_pageLeftNew.SetActive(false);
            m_pageLeftAnimated.SetActive(false);            
            m_pageHighlightContainerLeft.transform.SetParent(m_pageLeft.transform, false);
            m_pageHighlightContainerLeft.transform.SetSiblingIndex(0);

            
            m_pageRight.SetActive(true);
            m_pageRight.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            m_pageRightNew.SetActive(false);
            m_pageRightAnimated.SetActive(false);
            m_pageHighlightContainerRight.transform.SetParent(m_pageRight.transform, false);
            m_pageHighlightContainerRight.transform.SetSiblingIndex(0);


            m_pageLoader.LoadCurrentPagesByFlipCount(m_currentFlip);

            if (p_cancel == false)
            {
                //animations (before)
                //animations new pages (check for all animations)
				foreach (BookAnimation l_anim in m_pageRight.transform.GetComponentsInChildren<BookAnimation>(true))
				{
					l_anim.transform.SetParent (m_pageAnimationContainerRight.transform, false);
					l_anim.gameObject.SetActive (false);
				}

				foreach (BookAnimation l_anim in m_pageLeft.transform.GetComponentsInChildren<BookAnimation>(true))
				{
					l_anim.transform.SetParent (m_pageAnimationContainerLeft.transform, false);
					l_anim.gameObject.SetActive (false);
				}            

                if (m_newPageRightAnimList != null)
                {
                    foreach (BookAnimation l_anim in m_newPageRightAnimList)
                    {
                        l_anim.transform.SetParent(m_pageRight.transform, false);
                    }
                }

                if (m_pageRightAnimatedAnimList != null)
                {
                    foreach (BookAnimation l_anim in m_pageRightAnimatedAnimList)
                    {
                        l_anim.transform.SetParent(m_pageLeft.transform, false);
                    }
                }

                if (m_newPageLeftAnimList != null)
                {
                    foreach (BookAnimation l_anim in m_newPageLeftAnimList)
                    {
                        l_anim.transform.SetParent(m_pageLeft.transform, false);
                    }
                }

                if (m_pageLeftAnimatedAnimList != null)
                {
                    foreach (BookAnimation l_anim in m_pageLeftAnimatedAnimList)
                    {
                        l_anim.transform.SetParent(m_pageRight.transform, false);
                    }
                }
            }
            else
            {
                if (m_page_direction == ePageDirection.FOWARD)
                {
                    if (m_newPageRightAnimList != null)
                    {
                        foreach (BookAnimation l_anim in m_newPageRightAnimList)
                        {
                            l_anim.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                        }
                    }

                    if (m_pageRightAnimatedAnimList != null)
                    {
                        foreach (BookAnimation l_anim in m_pageRightAnimatedAnimList)
                        {
                            l_anim.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                        }
                    }

                    m_newPageRightAnimList = null;
                    m_pageRightAnimatedAnimList = null;
                }
                else if (m_page_direction == ePageDirection.BACKWARD)
                {
                    if (m_newPageLeftAnimList != null)
                    {
                        foreach (BookAnimation l_anim in m_newPageLeftAnimList)
                        {
                            l_anim.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                        }
                    }

                    if (m_pageLeftAnimatedAnimList != null)
                    {
                        foreach (BookAnimation l_anim in m_pageLeftAnimatedAnimList)
                        {
                            l_anim.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                        }
                    }

                    m_newPageLeftAnimList = null;
                    m_pageLeftAnimatedAnimList = null;
                }      
            }


            if (m_currentFlip == 2)
            {
                m_userName.SetActive(false);
            }
            else if (m_currentFlip == 1)
            {
                m_FrontCoverController.transform.SetSiblingIndex(m_beforePageContainer.GetSiblingIndex());
				m_pageLeft.SetActive (false);

				//Move the highlight container into the front cover contents
                m_pageHighlightContainerLeft.transform.SetParent(m_FrontCoverController.m_Contents.transform, false);
                m_pageHighlightContainerLeft.transform.SetSiblingIndex(0);
            }
            else if (m_currentFlip == ((m_bookData.Pages.Length / 2) - 1))
            {
                m_BackCoverController.transform.SetSiblingIndex(m_beforePageContainer.GetSiblingIndex());
				m_BackCoverController.m_Contents.GetComponent<RawImage>().texture = m_pageRightRawImage.texture;
                m_BackCoverController.m_Contents.SetActive(true);
                m_pageRight.SetActive(false);

				//Move the highlight container into the back cover contents
                m_pageHighlightContainerRight.transform.SetParent(m_BackCoverController.m_Contents.transform, false);
                m_pageHighlightContainerRight.transform.SetSiblingIndex(0);
            }

            if(m_currentFlip == (m_bookData.Pages.Length / 2) - 1 && m_page_direction == ePageDirection.BACKWARD)
            {
                m_pageRightAnimatedAnimList = m_animationManager.GetAnimationsByPageIndex((m_currentFlip * 2) - 1);
                foreach (BookAnimation l_anim in m_pageRightAnimatedAnimList)
                {
                    l_anim.transform.SetParent(m_pageLeft.transform, false);
                    l_anim.gameObject.SetActive(true);
                }
            }     

            m_coverEdge.SetActive(false);
            
			if (m_currentFlip > 0 && p_cancel == false) {

				if (p_fromAudioPlayer) {
					StopAllAnimations ();
				}
			}

            if (m_currentFlip == 1)
            {
                m_borderAnimator.SetBottomLeftVisible(false);
            }

            if (m_currentFlip == 2)
            {
                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetLeftVisible(true);

                //fixing wrong position on page 3 audio forward
				if( m_bookData.Pages.Length <= 22 ){
					m_pageContainer.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-2.5f, m_pageContainer.GetComponent<RectTransform> ().anchoredPosition.y);
				}
            }

			if(m_currentFlip == ((m_bookData.Pages.Length / 2) - 2))
			{
				m_borderAnimator.SetBottomRightVisible(true);
				m_borderAnimator.SetRightVisible(true);
			}

            if (m_currentFlip == ((m_bookData.Pages.Length / 2) - 2) && m_page_direction == ePageDirection.BACKWARD)
            {
                m_BackCoverController.m_Contents.SetActive(false);
            }
            
            m_pageContainer.GetComponent<Mask>().enabled = false;
            m_pageContainer.GetComponent<Image>().enabled = false;            
        }

        //---------------------------------------------
        //This function will stop all the animations regardless if there is any
        //animation count on it or if its a default type or not.
        //---------------------------------------------
        public void StopAllAnimations()
        {
            foreach (BookAnimation anim in m_animationManager.AnimationList)
            {
                anim.GraphicAnim.GoToAndStop(0);
    		}
        }

        //---------------------------------------------
        //This function will stop only the non-default animations, specially during the book setup
        //so interactions and animations to play on hover does not play at all.
        //---------------------------------------------
        public void StopAllNonDefaultAnimations()
        {
            foreach (BookAnimation l_anim in m_animationManager.AnimationList)
            {
                if (l_anim.JsonAnimation.playOnClick || l_anim.JsonAnimation.playOnHover)
                {
                    l_anim.GraphicAnim.GoToAndStop(0);
                }
            }
        }


        //---------------------------------------------
        //This function updates the flip animation for the given progress and calls
        //the forward or backward update based on the current page direction.
        // progress: progress of the page flipp animation. [0 to 1]
        //---------------------------------------------
        public void UpdateProgress(float p_progress)
        {
			m_animationManager.PauseAllDefaultAnimations();

			if (p_progress >= 0.025f)
			{
				m_animationManager.StopAllNonDefaultAnimations ();                
				m_stopAnims = true;
			}
			else
			{
				m_stopAnims = false;
			}	

            if (m_page_direction == ePageDirection.FOWARD)
            {
                UpdateProgressFoward(p_progress);
            }
            else
            {
                UpdateProgressBackward(p_progress);
            }
        }    
        
        private void AdjustBordersHeight()
        {
				float subBorderLeft = m_currentFlip / (m_bookData.Pages.Length / 2f);
				float subBorderRight = 1f - subBorderLeft;

	            if (subBorderLeft < 0.25f) {
	                subBorderLeft = 0;
	            }

	            m_borderAnimator.SetLeftHeight(subBorderLeft * BORDER_HEIGHT_INCREASE + 520f);

	            if (subBorderRight < 0.25f) {
	                subBorderRight = 0f;
	            }

	            m_borderAnimator.SetRightHeight(subBorderRight * BORDER_HEIGHT_INCREASE + 520f);
        }

        // Updates the state of the animation while flipping the page forward
        private void UpdateProgressFoward(float p_progress)
        {
            // Pages 0 and 1 i.e. top and bottom cover we should bypass and create a special flip
            // Also last 2 pages i.e. top and bottom cover
            UpdateCoverSprite(p_progress, true);
            if (m_isCoverFlip)
            {
                // progress from 1 -> 0 (0 -> 50%)
                float first_part = 1f - Mathf.Min(p_progress * 2, 1);
                // progress from 0 -> 1 (50 -> 100%)
                float second_part = Mathf.Max(p_progress - 0.5f, 0) * 2f;
                // progress from 0 -> 1 -> 0 (0 -> 50% -> 100%)
                float full_ease = (0.5f - Mathf.Abs(0.5f - p_progress)) * 2f;

                VerifyBookPosition(p_progress, true);

                if (m_currentFlip == 1)
                {
                    m_FrontCoverController.UpdateOnDragFoward(p_progress, first_part, second_part, full_ease);
                }
                else if (m_currentFlip == m_bookData.Pages.Length / 2)
                {
                    m_BackCoverController.UpdateOnDragFoward(p_progress, first_part, second_part, full_ease);
                }
            }
            else
            {
                UpdatePageFlipFoward(p_progress);
            }

        }

        private void UpdatePageFlipFoward(float p_progress)
        {            

            //because we need this value only inside the shader for position.x, we don't need to pass the whole size of the image, but just the position relative to the width/height of the image
            float l_progresssInPixels = p_progress;

            
            //angle in degrees
            float l_angle = 45 + (45 * l_progresssInPixels) * 380f / 380f;

            //point           
            float l_point = p_progress * Mathf.Tan((l_angle) * Mathf.Deg2Rad);

            //vertex1 is at top right corner and vertex2 is located at bottom left corner
            Vector2 l_vertex1 = new Vector2(1f, l_point);
            Vector2 l_vertex2 = new Vector2(1f - p_progress, 0);

            //special update to the page when the animation is completed
            if (p_progress == 1) 
            {
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex1x, -0.1f);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex1y, 1f);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex2x, -0.1f);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex2y, 0f);

                //we should render all the animations of this page at vertical = -0.1 * 620 = -62px because the crop line is over the entire size of the page
                BookAnimation[] l_animList = m_pageRight.GetComponentsInChildren<BookAnimation>();
                List<BookAnimation> l_animationList = new List<BookAnimation>(l_animList);
                UpdateAnimShaderValues(l_animationList, new Vector2(-0.1f, 1f), new Vector2(-0.1f, 0f));
            }
            else
            {
                m_pageRight.SetActive(true);

				LineCutterShaderUtils.StartLineCutterShader (m_pageRightRawImage.materialForRendering);

				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat (m_pageRightRawImage.materialForRendering, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);

                BookAnimation[] l_animList = m_pageRight.GetComponentsInChildren<BookAnimation>();
                List<BookAnimation> l_animationList = new List<BookAnimation>(l_animList);
                UpdateAnimShaderValues(l_animationList, l_vertex1, l_vertex2);
            }

            //changing material from the other page
			Material l_materialNextPage = m_pageRightAnimatedRawImage.materialForRendering;
			Material l_materialNextPageText = m_pageRightAnimatedTextRawImage.materialForRendering;

            l_vertex1 = new Vector2(0, l_point);
            l_vertex2 = new Vector2(p_progress, 0);       

			//Set line drawing of a shade image 
			if(p_progress > 0.95f)
			{
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spShowLine, 1);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spForward, 1);
			}
			else
			{
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spShowLine, 0);
			}

			BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spFlipProgress, p_progress);
			BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spFlipProgress, p_progress);

            //special update to the page when the animation is completed
            if (p_progress == 1)
            {                
				LineCutterShaderUtils.ResetLineCutterShader (l_materialNextPage, true);
				LineCutterShaderUtils.ResetLineCutterShader (l_materialNextPageText, true);

				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spMinReduction, 0.02f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spMaxDist, 0.029f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spMinReduction, 0.02f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spMaxDist, 0.029f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

                UpdateAnimShaderValues(m_pageRightAnimatedAnimList, new Vector2(-0.1f, 0f), new Vector2(-0.1f, 1f));
            }
            else
            {
                LineCutterShaderUtils.StartLineCutterShader (l_materialNextPage);
                LineCutterShaderUtils.StartLineCutterShader (l_materialNextPageText);

				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);

				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spMinReduction, ((1 - p_progress) * 0.43f) + 0.02f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spMaxDist, ((1 - p_progress) * 0.071f) + 0.029f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPage, BookplayerShaderUtils.m_spInvertedMaxDist, 1 / (((1 - p_progress) * 0.071f) + 0.029f));

				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);


				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spMinReduction, ((1 - p_progress) * 0.43f) + 0.02f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spMaxDist, ((1 - p_progress) * 0.071f) + 0.029f);
				BookplayerShaderUtils.SetFloat ( l_materialNextPageText, BookplayerShaderUtils.m_spInvertedMaxDist, 1 / (((1 - p_progress) * 0.071f) + 0.029f));

				l_materialNextPageText.SetInt( BookplayerShaderUtils.m_spApplyCut, 1);
				l_materialNextPageText.SetInt( BookplayerShaderUtils.m_spHideCompletely, 1);


                UpdateAnimShaderValues(m_pageRightAnimatedAnimList, l_vertex1, l_vertex2);
            }
            
			if (p_progress == 0)
			{
				m_pageRightAnimated.SetActive(false);
			}
			else
			{
                //angle in degrees of the rotation that will affect the page (Teta)
                float l_rotationAngle;
                //calculate tan(teta)
				float l_tan = 520f / 380f;

                m_pageRightAnimated.SetActive(true);
                //atan returns radians so we need to rad2deg converstion and * 2 (half circle)
                l_rotationAngle = (180f - Mathf.Atan(l_tan * (l_vertex1.y - l_vertex2.y) / (l_vertex2.x - l_vertex1.x)) * Mathf.Rad2Deg * 2f);
                l_rotationAngle *= -1f;

                m_pageRightAnimated.GetComponent<RectTransform>().pivot = new Vector2(p_progress, 0);

                float l_positionXInPos = 380f * (1f - p_progress);
                float l_positionYInPos = -260f;

				m_pageRightAnimated.GetComponent<RectTransform>().localRotation = Quaternion.Euler( new Vector3( 0f, 0f, l_rotationAngle));
                m_pageRightAnimated.GetComponent<RectTransform>().anchoredPosition = new Vector2(l_positionXInPos, l_positionYInPos);

			}

			if (m_currentFlip == ((m_bookData.Pages.Length / 2) - 1))
			{
				if (p_progress > 0.0001f)
				{
					m_borderAnimator.m_borderCornerRight.SetActive(false);
				}
				else
				{
					m_borderAnimator.m_borderCornerRight.SetActive(true);
				}
			}

            GetComponent<ShadowAnimator>().UpdateRightPageOuterShadow(p_progress);
            HandleSkewDuringPagesFoward(p_progress);
            SetPagePosition(p_progress, true);            
            SetSideBorderWidth(p_progress, true);
            SetBottomBorderWidth(p_progress, true);
            SetBottomBorderHeight(p_progress, true);
        }

        //############################################################################################################
        // handle the skew animation and the border midle during the page flip 
        //############################################################################################################
        // p_progress: the current page flip animation progress [0 to 1]
        //--------------------------------------------------------------
        private void HandleSkewDuringPagesFoward( float p_progress )
        {
           if(m_currentFlip > 0 && m_currentFlip <= (m_bookData.Pages.Length / 4))
            {
                float l_leftProgress = 1 - p_progress;
                float l_halMax = m_bookData.Pages.Length / 2f;
                float l_percentageTotalPerPage = 1 / l_halMax;

                float l_totalElevationPreviousFlipPercentage = l_percentageTotalPerPage * (l_halMax - (m_currentFlip - 1));
                float l_finalCoverElevationPercentage = l_totalElevationPreviousFlipPercentage + l_percentageTotalPerPage * l_leftProgress;

                l_finalCoverElevationPercentage = (2 * l_finalCoverElevationPercentage) - 1;
                l_finalCoverElevationPercentage = (l_finalCoverElevationPercentage - (2 * l_percentageTotalPerPage)) / (1 - (2 * l_percentageTotalPerPage));

                //updating the newFront cover: skew
                m_FrontCoverController.HandleSkewDuringPagesFoward(p_progress, m_currentFlip, l_finalCoverElevationPercentage);

                m_borderAnimator.SetLeftPosY(262f);

                //Skew the middle page border
                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * l_finalCoverElevationPercentage, 0f);

                //Move the book container upwards
                float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * l_finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

                //Middle Spine position  
                float l_spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * l_finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), l_spinePosition);

                //username rotaion
                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, USERNAME_ROTATION * l_finalCoverElevationPercentage);

                float l_usernamePosition = USERNAME_ORIGINAL_POSITION + (- 2) * l_finalCoverElevationPercentage;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), l_usernamePosition);


                //Right border position follows the cover elevation
                m_borderAnimator.SetRightPosY(262f + (BORDER_HEIGHT_INCREASE * l_finalCoverElevationPercentage));


                m_borderAnimator.SetLeftVisible(true);
                m_borderAnimator.SetBottomLeftVisible(true);

                //Page == 2 ; p_progress
                if (m_currentFlip == 2)
                {
                    //Right border animation
                    if(p_progress > 0.999f)
                    {

                        //> 99.99%                        
                        m_borderAnimator.SetLeftVisible(true);
                        m_borderAnimator.SetBottomLeftVisible(true);
                    }
                    else
                    {
                        //< 99.99% full pink page => showing user name
                        m_borderAnimator.SetLeftVisible(false);
                        m_borderAnimator.SetBottomLeftVisible(false);
                    }
                }
            }
            else if(m_currentFlip > (m_bookData.Pages.Length / 4))
            {
                float l_rightProgress = p_progress;
                float l_halMax = m_bookData.Pages.Length / 2f;
                float l_percentageTotalPerPage = 1 / l_halMax;

                float l_totalElevationPreviousFlipPercentage = l_percentageTotalPerPage * ((m_currentFlip - 1) - l_halMax);
                float l_finalCoverElevationPercentage = l_totalElevationPreviousFlipPercentage + l_percentageTotalPerPage * l_rightProgress;

                l_finalCoverElevationPercentage = (2 * l_finalCoverElevationPercentage) + 1;

                m_FrontCoverController.HandleSkewDuringPagesFoward(p_progress, m_currentFlip, l_finalCoverElevationPercentage);
                m_BackCoverController.HandleSkewDuringPagesFoward(p_progress, m_currentFlip, l_finalCoverElevationPercentage);

                //Skew the middle page border
                m_coverBorderMiddleSkew.SetSkew(0f, COVER_ELEVATION * l_finalCoverElevationPercentage);

                //Move the book container upwards
                float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * l_finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

                //Middle Spine position - page.container translated part is added to this spineborder
                float spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * l_finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), spinePosition);


                m_borderAnimator.SetLeftPosY(262f + (BORDER_HEIGHT_INCREASE * l_finalCoverElevationPercentage));




                if (m_currentFlip == ((m_bookData.Pages.Length / 2) - 1))
                {
                    m_pageRightNew.SetActive(false);

                    //Right border animation
                    if (p_progress > 0.001f)
                    {
                        //left
                        m_borderAnimator.SetRightVisible(false);
                    }
                    else
                    {
                        m_borderAnimator.SetRightVisible(true);
                    }
                }
            }

            AdjustBordersHeight();
        }

        //---------------------------------------------
        //This function updates the backward flip animation. Covers get a special
        //flip, all the other pages use the regular page flip.
        // p_progress : progress of the page flip animation. [0 to 1]
        //---------------------------------------------
        private void UpdateProgressBackward(float p_progress)
        {
			
			UpdateCoverSprite(p_progress, false);
            //Pages 0 and 1 i.e. top and bottom cover we should bypass and create a special f;ip
            //Also last 2 pages i.e. top and bottom cover
            if (m_isCoverFlip)
            {
                //progress from 1 -> 0 (0 -> 50%)
                float first_part = 1 - Mathf.Min(p_progress * 2, 1);
                //progress from 0 -> 1 (50 -> 100%)
                float second_part = Mathf.Max(p_progress - 0.5f, 0) * 2f;
                //progress from 0 -> 1 -> 0 (0 -> 50% -> 100%)
                float full_ease = (0.5f - Mathf.Abs(0.5f - p_progress)) * 2f;
                
                VerifyBookPosition(p_progress, false);

                if (m_currentFlip == 0)
                {
                    m_FrontCoverController.UpdateOnDragBackward(p_progress, first_part, second_part, full_ease);
                }
                else if (m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
                {
                    m_BackCoverController.UpdateOnDragBackward(p_progress, first_part, second_part, full_ease);
                }                  
            }
            else
            { 
                UpdatePageFlipBackward(p_progress);
            }

        }

        private void UpdatePageFlipBackward(float p_progress)
        {
            //because we need this value only inside the shader for position.x, we don't need to pass the whole size of the image, but just the position relative to the width/height of the image
            float l_progresssInPixels = p_progress;

            //angle in degrees
            float l_angle = (45 + 10 * l_progresssInPixels * 380f / 380f) * -1f;

            //point           
            float l_point = p_progress * Mathf.Tan((l_angle) * Mathf.Deg2Rad);

            //vertex1 is at top right corner and vertex2 is located at bottom left corner
            Vector2 l_vertex1 = new Vector2(1f, l_point);
            Vector2 l_vertex2 = new Vector2(p_progress, 0 );

			Material l_material = m_pageLeftRawImage.materialForRendering;

            //special update to the page when the animation is completed
            if (p_progress == 1)
            {
                BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1x, -0.1f);
                BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1y, 1f);
                BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2x, -0.1f);
                BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2y, 0f);
            }
            else
            {
                m_pageLeft.SetActive(true);

                LineCutterShaderUtils.StartLineCutterShader(l_material);

				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);
            }

                        
            BookAnimation[] l_animList = m_pageLeft.GetComponentsInChildren<BookAnimation>();
            List<BookAnimation> l_animationList = new List<BookAnimation>(l_animList);
            UpdateAnimShaderValues(l_animationList, l_vertex1, l_vertex2);


            //changing material from the other page
			l_material = m_pageLeftAnimatedRawImage.materialForRendering;
			Material l_materialNextPageText = m_pageLeftAnimatedTextRawImage.materialForRendering;

            l_vertex1 = new Vector2(0, l_point);
            l_vertex2 = new Vector2(1 - p_progress, 0);


			//Invert shadow over other book pages
			if(p_progress > 0.95f)
			{
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spShowLine, 1);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spForward, 0);
			}
			else
			{
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spShowLine, 0);
			}

			BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spFlipProgress, p_progress);
			BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spFlipProgress, p_progress);


            //special update to the page when the animation is completed
            if (p_progress == 1)
            {
                //animation list update
                UpdateAnimShaderValues(m_pageLeftAnimatedAnimList, l_vertex1, l_vertex2);

                LineCutterShaderUtils.ResetLineCutterShader(l_material, false);

				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spMinReduction, 0.02f);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spMaxDist, 0.029f);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);

                LineCutterShaderUtils.ResetLineCutterShader(l_materialNextPageText, false);

				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spMinReduction, 0.02f);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spMaxDist, 0.029f);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
            }
            else
            {
                LineCutterShaderUtils.StartLineCutterShader(l_material);
                LineCutterShaderUtils.StartLineCutterShader(l_materialNextPageText);

				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);

				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spMinReduction, ((1 - p_progress) * 0.43f) + 0.02f);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spMaxDist, ((1 - p_progress) * 0.071f) + 0.029f);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spInvertedMaxDist, 1 / (((float)(1 - p_progress) * 0.071f) + 0.029f));

				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spVertex1x, l_vertex1.x);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spVertex1y, l_vertex1.y);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spVertex2x, l_vertex2.x);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spVertex2y, l_vertex2.y);

				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spMinReduction, ((1 - p_progress) * 0.43f) + 0.02f);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spMaxDist, ((1 - p_progress) * 0.071f) + 0.029f);
				BookplayerShaderUtils.SetFloat (l_materialNextPageText, BookplayerShaderUtils.m_spInvertedMaxDist, 1 / (((float)(1 - p_progress) * 0.071f) + 0.029f));

				l_materialNextPageText.SetInt( BookplayerShaderUtils.m_spApplyCut, 1);
				l_materialNextPageText.SetInt( BookplayerShaderUtils.m_spHideCompletely, 1);


                UpdateAnimShaderValues(m_pageLeftAnimatedAnimList, l_vertex1, l_vertex2);
            }

			if (p_progress == 0)
			{
				m_pageLeftAnimated.SetActive(false);
			}
			else
			{
                //angle in degrees of the rotation that will affect the page (Teta)
                float l_rotationAngle;
                //calculate tan(teta)
				float l_tan = 520f / 380f;

                m_pageLeftAnimated.SetActive(true);
                //atan returns radians so we need to rad2deg converstion and * 2 (half circle)
                l_rotationAngle = (180 - Mathf.Atan(l_tan * (l_vertex1.y - l_vertex2.y) / (l_vertex2.x - l_vertex1.x)) * Mathf.Rad2Deg * 2);
                l_rotationAngle *= -1f;

                m_pageLeftAnimated.GetComponent<RectTransform>().pivot = new Vector2(1 - p_progress, 0);

                float l_positionXInPos = 380f * p_progress - 380f;
                float l_positionYInPos = -260f;

                m_pageLeftAnimated.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                m_pageLeftAnimated.GetComponent<RectTransform>().localRotation = Quaternion.Euler( new Vector3( 0f, 0f, l_rotationAngle));
                m_pageLeftAnimated.GetComponent<RectTransform>().anchoredPosition = new Vector2(l_positionXInPos, l_positionYInPos);

			}

            if (m_currentFlip == 1)
            {
                m_userName.SetActive(true);
                m_pageLeftNew.SetActive(false);
            }

            GetComponent<ShadowAnimator>().UpdateLeftPageOuterShadow(p_progress);

            // We should make the border and the page match their animation.
            if (m_currentFlip == 1)
            {
                float progress = p_progress;

                m_FrontCoverController.OnPageFlipBackwardUpdate(p_progress, m_currentFlip);

                //Middle border
                m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * progress, 0f);

                //Page container
                float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * progress);
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

                //Middle Spine position
                float l_spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * progress);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), l_spinePosition);

                //username rotaion
                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, USERNAME_ROTATION * progress);

                float l_usernamePosition = USERNAME_ORIGINAL_POSITION + (-2) * progress;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), l_usernamePosition);


                //Right border animation
                m_borderAnimator.SetRightPosY(262f + (BORDER_HEIGHT_INCREASE * progress));


                if (p_progress > 0.001f)
                {                    
                    m_borderAnimator.SetLeftVisible(false);
                }
                else
                {
                    m_borderAnimator.SetLeftVisible(true);
                }
            }
			else if(m_currentFlip == (m_bookData.Pages.Length / 2) - 2)
			{
                m_FrontCoverController.OnPageFlipBackwardUpdate(p_progress, m_currentFlip);

				m_pageRight.SetActive (false);

				//Middle border
				float progress = (1f - p_progress);
                m_BackCoverController.OnPageFlipBackwardUpdate(p_progress, m_currentFlip);
                m_FrontCoverController.OnPageFlipBackwardUpdate(p_progress, m_currentFlip);


				// Update skew from the middle border
				m_coverBorderMiddleSkew.SetSkew(0f, COVER_ELEVATION * progress);

				//Page container
				float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * progress);
				GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

				//Middle Spine position
				float l_spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * progress);
				GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), l_spinePosition);


				//Left border animation
				m_borderAnimator.SetLeftPosY(262f + (BORDER_HEIGHT_INCREASE * progress));


				if (p_progress > 0.999f)
				{			       
					//right
					m_borderAnimator.SetRightVisible (true);
					m_borderAnimator.SetBottomRightVisible (true);
				}
				else
				{			       
					//right
					m_borderAnimator.SetRightVisible (false);
					m_borderAnimator.SetBottomRightVisible (false);
				}
			}


			//left border corner
			if(m_currentFlip == 1 )
			{
				if (p_progress > 0.0001f)
				{
					m_borderAnimator.m_borderCornerLeft.SetActive( false );
				}
				else
				{
					m_borderAnimator.m_borderCornerLeft.SetActive( true );
				}
			}			

			if(m_currentFlip / (m_bookData.Pages.Length / 2f) < 0.65f)
			{
				m_BackCoverController.m_Contents.SetActive( false );
			}

			HandleSkewDuringPagesBackward (p_progress);
            SetPagePosition(p_progress, false);            
            SetSideBorderWidth(p_progress, false);
            SetBottomBorderWidth(p_progress, false);
            SetBottomBorderHeight(p_progress, false);
        }

        //############################################################################################################
        // handle the skew animation and the border midle during the page flip 
        //############################################################################################################
        // p_progress: the current page flip animation progress [0 to 1]
        //--------------------------------------------------------------
        private void HandleSkewDuringPagesBackward( float p_progress )
        {
	        // We have to animate backwards the front cover
	        if( m_currentFlip > 0 && m_currentFlip < m_bookData.Pages.Length / 4 ){
	            
	            //We start the animation on the top of the book and we finish
	            //on the middle of the bool. This if statements verify the first
	            //part of the book.
	            float _leftProgress = 1 - p_progress;

	            float _halfMax = m_bookData.Pages.Length /2f;
	            float _percentagePerPage = 1f / _halfMax;

	            float _totalElevationPreviousFlipPercentage = _percentagePerPage * ( _halfMax - ( m_currentFlip - 1 ) );

	            float _finalCoverElevationPercentage = _totalElevationPreviousFlipPercentage - ( _percentagePerPage * _leftProgress );

                //adjust the value to be between -1 and 1
                _finalCoverElevationPercentage = (2 * _finalCoverElevationPercentage) - 1;
                //remove first and last page
                _finalCoverElevationPercentage = (_finalCoverElevationPercentage - (2 * _percentagePerPage)) / (1 - (2 * _percentagePerPage));

	            //updating the newFront cover: skew
	            m_FrontCoverController.HandleSkewDuringPagesBackward( p_progress, m_currentFlip, _finalCoverElevationPercentage );


	            //Skew the middle page border
	            m_coverBorderMiddleSkew.SetSkew( COVER_ELEVATION * _finalCoverElevationPercentage, 0f );



                // Updating the container position
                float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * _finalCoverElevationPercentage);
	            GeneralUtils.SetAncPosY( m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition );


                //Middle Spine position
                float l_spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * _finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), l_spinePosition);


                //username rotaion
                m_userName.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, USERNAME_ROTATION * _finalCoverElevationPercentage);

                float l_usernamePosition = USERNAME_ORIGINAL_POSITION + (- 2) * _finalCoverElevationPercentage;
                GeneralUtils.SetAncPosY(m_userName.GetComponent<RectTransform>(), l_usernamePosition);


                //Update Border Right
                // It begins on 262px which is the non-skewed height of all cover images + the side border
                m_borderAnimator.SetRightPosY(262f + (BORDER_HEIGHT_INCREASE * _finalCoverElevationPercentage));

	            m_borderAnimator.SetRightVisible(true);
	            m_borderAnimator.SetBottomRightVisible(true);

	            if(m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
	            {
	                if(p_progress > 0.999f)
	                {
	                    //right                    
	                    m_borderAnimator.SetRightVisible(true);
	                    m_borderAnimator.SetBottomRightVisible(true);
	                }
	                else
	                {
	                    //right
	                    m_borderAnimator.SetRightVisible(false);
	                    m_borderAnimator.SetBottomRightVisible(false);
	                }                
	            }
	        }
	        else if( m_currentFlip >= (m_bookData.Pages.Length / 4) ){

	            //We are calling the second part of the book.

	            float _rightProgress = p_progress;

	            float _halfMax = m_bookData.Pages.Length /2f;
	            float _percentagePerPage = 1f / _halfMax;

	            float _totalElevationPreviousFlipPercentage = _percentagePerPage * ( (m_currentFlip-1 -_halfMax) + 2f );

	            float _finalCoverElevationPercentage = _totalElevationPreviousFlipPercentage - ( _percentagePerPage * _rightProgress );
	            _finalCoverElevationPercentage = (2 * _finalCoverElevationPercentage) + 1;

	            m_BackCoverController.HandleSkewDuringPagesBackward( p_progress, m_currentFlip, _finalCoverElevationPercentage );

	            //Skew the middle page border
	            m_coverBorderMiddleSkew.SetSkew( 0f, COVER_ELEVATION * _finalCoverElevationPercentage );

                //Move the book container upwards
                float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * _finalCoverElevationPercentage);
	            GeneralUtils.SetAncPosY( m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition );

                //Middle Spine position
                float l_spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * _finalCoverElevationPercentage);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), l_spinePosition);

                //Update Border Left
                // It begins on 262px which is the non-skewed height of all cover images + the spine border
                m_borderAnimator.SetLeftPosY(262f + (BORDER_HEIGHT_INCREASE * _finalCoverElevationPercentage));

                                
	            if(m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
	            {
	                m_pageRightNew.SetActive( false );

	                //Right border animation
	                if(p_progress > 0.001f)
	                {
	                    //right left
                        m_borderAnimator.SetLeftVisible(false);
                        m_borderAnimator.SetBottomLeftVisible(false);
	                }	                
                    else
	                {
	                    m_borderAnimator.SetLeftVisible(true);
                        m_borderAnimator.SetBottomLeftVisible(true);
	                }
	            }

	        }

	        

            float subBorderLeft = m_currentFlip / (m_bookData.Pages.Length / 2f);
            float subBorderRight = 1f - subBorderLeft;



            if (subBorderLeft < 0.25f) {
                subBorderLeft = 0;
			}

            m_borderAnimator.SetRightHeight(subBorderLeft * BORDER_HEIGHT_INCREASE + 520f);

            if (subBorderRight < 0.25f) {
                subBorderRight = 0f;
            }

            m_borderAnimator.SetLeftHeight(subBorderRight * BORDER_HEIGHT_INCREASE + 520f);


            m_borderAnimator.SetLeftHeight(520.05f);
            m_borderAnimator.SetRightHeight(520.05f);



        }

        //---------------------------------------------
        //This function just sets the right values for the state of the pages once we cancel the pageflip animation
        //In cancel cases we don't need to caclulate all the math in each update it never finish the animation, but
        //set the values without the math
        //---------------------------------------------
        private void UpdatePageState()
        {
			SetPagePosition(1f, true);        
            SetSideBorderWidth(1f, true);
            SetBottomBorderWidth(1f, true);
            SetBottomBorderHeight(1f, true);

            List<BookAnimation> l_leftAnimList = null;
            List<BookAnimation> l_rightAnimList = null;

            //only run if its not the first or last flip
            if (m_currentFlip != 0 && m_currentFlip != (m_bookData.Pages.Length / 2))
            {
                if (m_currentFlip != 1)
                {
                    l_leftAnimList = m_animationManager.GetAnimationsByPageIndex((2 * m_currentFlip) - 1);
                }

                if (m_currentFlip != ((m_bookData.Pages.Length / 2) - 1))
                {
                    l_rightAnimList = m_animationManager.GetAnimationsByPageIndex(2 * m_currentFlip);
                }
            }

            //move all the animations from the right page into the container
            foreach (BookAnimation l_anim in m_pageLeft.transform.GetComponentsInChildren<BookAnimation>(true))
            {
                l_anim.transform.SetParent(m_pageAnimationContainerLeft.transform, false);
                l_anim.gameObject.SetActive(false);
            }

            //move back all the animations to the left page
            if (l_leftAnimList != null)
            {
                foreach (BookAnimation l_anim in l_leftAnimList)
                {
                    l_anim.transform.SetParent(m_pageLeft.transform, false);
                    l_anim.gameObject.SetActive(true);
                }
            }

            //move all the animations from the right page into the container
            foreach (BookAnimation l_anim in m_pageRight.transform.GetComponentsInChildren<BookAnimation>(true))
            {
                l_anim.transform.SetParent(m_pageAnimationContainerRight.transform, false);
                l_anim.gameObject.SetActive(false);
            }

            //move back all the animations to the left page
            if (l_rightAnimList != null)
            {
                foreach (BookAnimation l_anim in l_rightAnimList)
                {
                    l_anim.transform.SetParent(m_pageRight.transform, false);
                    l_anim.gameObject.SetActive(true);
                }
            }

			m_FrontCoverController.UpdatePageState( m_currentFlip );
			m_BackCoverController.UpdatePageState( m_currentFlip );

			if(m_currentFlip == 0)
			{					
				m_borderAnimator.SetBottomRightHeight( BOTTOM_BORDER_BIGGER_HEIGHT, m_pageRightText , BOTTOM_BORDER_EXTRA_WIDTH * 3f );

                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), PAGE_CONTAINER_ORIGINAL_POSITION + 10f);


                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), MIDDLE_SPINE_ORIGINAL_POSITION + 10f);

                m_coverBorderMiddleSkew.SetSkew( COVER_ELEVATION, 0f );

                
				m_userName.SetActive(false);
				m_borderAnimator.SetLeftVisible(false);

                m_borderAnimator.SetRightPosY(266f);
				m_borderAnimator.SetRightVisible(true);
				m_borderAnimator.SetBottomLeftVisible(false);
				m_borderAnimator.SetBottomRightVisible(true);
                
                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightShadowRect.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightShadowRect.anchoredPosition.y);

                
                Vector2 l_anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                float l_scale = GetComponent<RectTransform>().localScale.x;

                GetComponent<RectTransform>().DOAnchorPos(new Vector2(-190f * l_scale, l_anchoredPosition.y), 0f);

                SetRoundedBorder();
			}								
			else if(m_currentFlip == 1)
            {

                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), PAGE_CONTAINER_ORIGINAL_POSITION + 10);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), MIDDLE_SPINE_ORIGINAL_POSITION + 10);

                m_coverBorderMiddleSkew.SetSkew( COVER_ELEVATION, 0f );

                m_userName.SetActive(true);

                m_borderAnimator.SetLeftPosY( 262f );
                m_borderAnimator.SetLeftVisible(false);

                m_borderAnimator.SetRightPosY(266f);
                m_borderAnimator.SetRightVisible(true);
                
				m_borderAnimator.SetBottomLeftVisible(false);
                m_borderAnimator.SetBottomRightVisible(true);


                JsonPage l_cover1Page = m_bookData.GetPageByPageNumber(1);
				GetComponent<PagesLoader>().LoadPageImage (m_FrontCoverController.m_Contents, l_cover1Page, true);

				m_pageLeft.SetActive (false);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);

                RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightShadowRect.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightShadowRect.anchoredPosition.y);

                SetNonRoundedBorder();
            }
            else if (m_currentFlip == ((m_bookData.Pages.Length / 2) - 1))
            {
				GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), PAGE_CONTAINER_ORIGINAL_POSITION + 10);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), MIDDLE_SPINE_ORIGINAL_POSITION + 10);
                
                m_coverBorderMiddleSkew.SetSkew( 0f, 8f );

                m_userName.SetActive(false);

                m_borderAnimator.SetLeftPosY( 266f );
                m_borderAnimator.SetLeftVisible(true);

                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(false);

                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(false);

                
                JsonPage l_cover1Page = m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2);
                GetComponent<PagesLoader>().LoadPageImage(m_BackCoverController.m_Contents, l_cover1Page, true);


                m_pageRight.SetActive(false);

				GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
				GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				l_rightShadowRect.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightShadowRect.anchoredPosition.y);
				l_rightShadowRect.sizeDelta = new Vector2 (400, l_rightShadowRect.sizeDelta.y);

                SetNonRoundedBorder();
            }
            else if (m_currentFlip == (m_bookData.Pages.Length / 2))
            {
                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), PAGE_CONTAINER_ORIGINAL_POSITION + 10);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), MIDDLE_SPINE_ORIGINAL_POSITION + 10);
                
                m_coverBorderMiddleSkew.SetSkew( 0f, 8f );

                m_userName.SetActive(false);
                
                m_borderAnimator.SetLeftPosY( 266f );
                m_borderAnimator.SetLeftVisible(true);

                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(false);

                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(false);


                JsonPage l_cover1Page = m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2);
                GetComponent<PagesLoader>().LoadPageImage(m_pageRightNew, l_cover1Page, false);

                m_pageRightNew.SetActive(false);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightShadowRect.anchoredPosition = new Vector2(-374f, l_rightShadowRect.anchoredPosition.y);
                l_rightShadowRect.sizeDelta = new Vector2(410f, l_rightShadowRect.sizeDelta.y);

                
                Vector2 l_anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                float l_scale = GetComponent<RectTransform>().localScale.x;

                GetComponent<RectTransform>().DOAnchorPos(new Vector2(190f * l_scale, l_anchoredPosition.y), 0f);

                SetRoundedBorder();
            }
            else
            {


                GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), PAGE_CONTAINER_ORIGINAL_POSITION);
                GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), MIDDLE_SPINE_ORIGINAL_POSITION);

                m_coverBorderMiddleSkew.SetSkew( 0f, 0f );
                
                m_userName.SetActive(true);

                m_borderAnimator.SetLeftPosY( 262f );
                m_borderAnimator.SetLeftVisible(true);

                m_borderAnimator.SetRightPosY(262f);
                m_borderAnimator.SetRightVisible(true);

                m_borderAnimator.SetBottomLeftVisible(true);
                m_borderAnimator.SetBottomRightVisible(true);

                JsonPage l_cover1Page = m_bookData.GetPageByPageNumber(1);
				GetComponent<PagesLoader>().LoadPageImage (m_FrontCoverController.m_Contents, l_cover1Page, true);

                GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
                GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
                RectTransform l_rightShadowRect = GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
                l_rightShadowRect.anchoredPosition = new Vector2(m_achoredPositionFix, l_rightShadowRect.anchoredPosition.y);
                l_rightShadowRect.sizeDelta = new Vector2(400f, l_rightShadowRect.sizeDelta.y);

                
                Vector2 l_anchoredPosition = GetComponent<RectTransform>().anchoredPosition;

                GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, l_anchoredPosition.y), 0f);

				if (m_currentFlip < m_bookData.Pages.Length / 4) 
                {                    
                    // calculation of the elevation
                    m_coverBorderMiddleSkew.SetSkew(COVER_ELEVATION * finalCoverElevationPercentageLeftPart, 0f);


                    float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * finalCoverElevationPercentageLeftPart);
                    GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

                    float spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * finalCoverElevationPercentageLeftPart);
                    GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), spinePosition);

                    m_borderAnimator.SetRightPosY(262f + 4f*finalCoverElevationPercentageLeftPart);
                    m_borderAnimator.SetBottomLeftVisible(true);
                }
                else
                {
                    m_coverBorderMiddleSkew.SetSkew( 0f, COVER_ELEVATION * finalCoverElevationPercentageRigthPart);

                    float l_pageContainerPosition = PAGE_CONTAINER_ORIGINAL_POSITION + (COVER_ELEVATION * finalCoverElevationPercentageRigthPart);
                    GeneralUtils.SetAncPosY(m_pageContainer.GetComponent<RectTransform>(), l_pageContainerPosition);

                    float spinePosition = MIDDLE_SPINE_ORIGINAL_POSITION + (COVER_ELEVATION * finalCoverElevationPercentageRigthPart);
                    GeneralUtils.SetAncPosY(m_coverSpineMiddle.GetComponent<RectTransform>(), spinePosition);

                    m_borderAnimator.SetLeftPosY(262f + 4f*finalCoverElevationPercentageRigthPart);

                }

                AdjustBordersHeight();


                SetNonRoundedBorder();
            }

            
        }

        //New Size and Position Properties and percentage calculation
        public float totalOfPageflips
        {
            get{
                return m_bookData.Pages.Length / 2f;
            }
        }

        public float elevationPerPage
        {
            get{
                return 1f / totalOfPageflips;
            }
        }



        public float totalElevationPreviousFlipPercentageLeftPart
        {
            get{
                return elevationPerPage * (totalOfPageflips - ((m_currentFlip * 2) - 1));
            }
        }
        public float finalCoverElevationPercentageLeftPart
        {
            get{
                return totalElevationPreviousFlipPercentageLeftPart + elevationPerPage;
            }
        }

        public float totalElevationPreviousFlipPercentageRightPart
        {
            get{
                return elevationPerPage * ((m_currentFlip * 2) - 1 - totalOfPageflips);
            }
        }
        public float finalCoverElevationPercentageRigthPart
        {
            get{
                return totalElevationPreviousFlipPercentageRightPart + elevationPerPage;
            }
        }

        //################################################################################
        // PageFlipAnimator : SetPagePosition
        //################################################################################
        // p_progress: current progress of the animation [0 - 1]
        // p_forward: if the animation is forward (goin to next pages) 
        //--------------------------------------------------------------------------
        //This function changes the position of the page based in the page flip
        //progress. This will reposition the page center base on margin other
        //elements: page container and middle spine
        //--------------------------------------------------------------------------
		public void SetPagePosition(float p_progress, bool p_forward)
		{
			float l_x = GetContanerXPosition (p_progress, p_forward);
            GeneralUtils.SetAncPosX(m_pageContainer.GetComponent<RectTransform>(), l_x);
            GeneralUtils.SetAncPosX(m_coverSpineMiddle.GetComponent<RectTransform>(), l_x);
		}

        //################################################################################
        // PageFlipAnimator : GetContanerXPosition
        //################################################################################
        // p_progress: current progress of the animation [0 - 1]
        // p_forward: if the animation is forward (goin to next pages) 
        //--------------------------------------------------------------------------
        //This function gets the x position of the page base on the 
        //margin and page flip progress
        //--------------------------------------------------------------------------
		public float GetContanerXPosition( float p_progress, bool p_forward )
		{
	        float _xPosition;
	        if( p_forward ){          
                
	            if( m_currentFlip >= (m_bookData.Pages.Length / 2) ){            
	                _xPosition = GetContainerPositionX(m_currentFlip);
	            }else{
	                
                  float _Position1 = GetContainerPositionX(m_currentFlip);
                  float _Position2 = GetContainerPositionX(m_currentFlip + 1);

	              _xPosition = _Position1 + (_Position2 - _Position1 ) * p_progress;
	            }

	        }else{            
                float _Position1 = GetContainerPositionX(m_currentFlip + 1);
                float _Position2 = GetContainerPositionX(m_currentFlip + 2);
                _xPosition = _Position2 + (_Position1 - _Position2 ) * p_progress;
	        }

	        return _xPosition;
        }

		private float GetContainerPositionX( int currentFlip)
		{
            int l_minimumPagesFor3Pages = 28;

            int l_relativeOffSet = 3;
            if (m_bookData.Pages.Length >= l_minimumPagesFor3Pages)
            {
                l_relativeOffSet = 4;
            }

            float l_offsetFix = 2.5f;
            if (m_bookData.Pages.Length >= l_minimumPagesFor3Pages)
            {
                l_offsetFix = 0;
            }

            if (currentFlip == 0)
            {
                return CONTAINER_POSITION_CLOSED_FRONT;
            }

            if (currentFlip == m_bookData.Pages.Length / 2)
            {
                return CONTAINER_POSITION_CLOSED_BACK;
            }
            
            if (currentFlip == 1)
            {
                return CONTAINER_POSITION_FIRST_FLIP;
            }

            if (currentFlip == (m_bookData.Pages.Length / 2) - 1)
            {
                return ( CONTAINER_POSITION_LAST_FLIP - l_offsetFix );
            }
            
            //Here we calculated the position to the page to the position between the initial (-6) and final (18.6) position
            float halfMax = (m_bookData.Pages.Length / 2) - l_relativeOffSet;

            float page = currentFlip - 2;

            float posInitial = CONTAINER_POSITION_INITIAL;
            float posFinal = CONTAINER_POSITION_FINAL;

            float posTotal = posFinal - posInitial;

            float howMuchBetweenPerPage = posTotal / halfMax;

            return (page * howMuchBetweenPerPage) + posInitial;
        }	
        //---------------------------------------------
        //This function set all the side borders width (left and right) during the page flip
        // This calls the borderanimator to animate the width
        // p_progress : progress of the page flip animation.
        // forward: if its a forward page flipping
        //---------------------------------------------
		public void SetSideBorderWidth( float p_progress, bool forward )
		{      		
            //Only need to verify if its forward or backward in the very beginning
            float l_biggerSideBorderWidthToRemove = SIDE_BORDER_BIGGER_WIDTH;

            float l_percentageOfWidthPerPage = (1f / ((m_bookData.Pages.Length / 2) - 2)) * l_biggerSideBorderWidthToRemove;

            float l_LeftBorderSideWidthInSteps =  SIDE_BORDER_SMALLER_WIDTH +  ( (m_currentFlip - 1f ) / ( ( m_bookData.Pages.Length / 2 ) - 2 ) ) * l_biggerSideBorderWidthToRemove;

			if (forward)
			{
				l_LeftBorderSideWidthInSteps = l_LeftBorderSideWidthInSteps - l_percentageOfWidthPerPage + (l_percentageOfWidthPerPage * p_progress);
            }
			else
			{
				l_LeftBorderSideWidthInSteps = l_LeftBorderSideWidthInSteps + l_percentageOfWidthPerPage - (l_percentageOfWidthPerPage * p_progress);
			}


            //Left Side Border
            m_borderAnimator.SetLeftWidth(l_LeftBorderSideWidthInSteps);

            
            //Right Side Border size is calculated subtracting the step in the left size from the bigger size
            float l_rightbordersizeforthispage = SIDE_BORDER_BIGGER_WIDTH - l_LeftBorderSideWidthInSteps;

            //Right Side Border
            m_borderAnimator.SetRightWidth(l_rightbordersizeforthispage);
		}


        //---------------------------------------------
        //This function set all the bottom borders width (left and right) during the page flip
        // This calls the borderanimator to animate the width
        // p_progress : progress of the page flip animation.
        // forward: if its a forward page flipping
        //---------------------------------------------
        public void SetBottomBorderWidth( float p_progress, bool forward )
        {
			float l_biggerSideBorderWidthToRemove = BOTTOM_BORDER_BIGGER_WIDTH - BOTTOM_BORDER_SMALLER_WIDTH;

            float l_percentageOfWidthPerPage = (1f / ( (m_bookData.Pages.Length / 2) - 2)) * l_biggerSideBorderWidthToRemove;

            float l_LeftBorderSideWidthInSteps = BOTTOM_BORDER_SMALLER_WIDTH + ( (m_currentFlip - 1f ) / ( ( m_bookData.Pages.Length / 2 ) - 2 ) ) * l_biggerSideBorderWidthToRemove;

			if (forward)
			{
				l_LeftBorderSideWidthInSteps = l_LeftBorderSideWidthInSteps - l_percentageOfWidthPerPage + (l_percentageOfWidthPerPage * p_progress);
            }
			else
			{
				l_LeftBorderSideWidthInSteps = l_LeftBorderSideWidthInSteps + l_percentageOfWidthPerPage - (l_percentageOfWidthPerPage * p_progress);
			}

			float newSize = 6f;
			if(m_currentFlip == 0 ||  m_currentFlip == (m_bookData.Pages.Length / 2)  )
			{
				newSize = 0;
			}
			else if(m_currentFlip == 1 || m_currentFlip == (m_bookData.Pages.Length / 2)-1)
			{
				newSize = 6 * ( 1f - p_progress );
			}
			else if( m_currentFlip == 2 && forward == true || m_currentFlip == ((m_bookData.Pages.Length / 2)-2) && forward == false)
			{
				newSize = 6 * ( p_progress );
			}

			if(m_currentFlip == 1)
			{
				m_borderAnimator.SetBottomLeftWidthFromRight( SIDE_BORDER_ORIGINAL_X, l_LeftBorderSideWidthInSteps + newSize , ( 1f - p_progress ) );
			}
			else
			{
				m_borderAnimator.SetBottomLeftWidth( l_LeftBorderSideWidthInSteps + newSize );
				m_borderAnimator.m_borderBottomLeft.GetComponent<RectTransform>().anchoredPosition = new Vector2(SIDE_BORDER_ORIGINAL_X, m_borderAnimator.m_borderBottomLeft.GetComponent<RectTransform>().anchoredPosition.y);
			}

            float l_rightbordersizeforthispage = BOTTOM_BORDER_BIGGER_WIDTH - l_LeftBorderSideWidthInSteps + (BOTTOM_BORDER_SMALLER_WIDTH);

			if(m_currentFlip == ((m_bookData.Pages.Length / 2)-1))
			{
				m_borderAnimator.SetBottomRightWidthFromLeft(SIDE_BORDER_ORIGINAL_X, l_LeftBorderSideWidthInSteps + newSize , ( 1f - p_progress ) );
			}
			else
			{
				m_borderAnimator.SetBottomRightWidth(l_rightbordersizeforthispage + newSize );
				m_borderAnimator.m_borderBottomRight.GetComponent<RectTransform>().anchoredPosition = new Vector2(SIDE_BORDER_ORIGINAL_X, m_borderAnimator.m_borderBottomRight.GetComponent<RectTransform>().anchoredPosition.y);
			}


        }

        //---------------------------------------------
        //This function set all the bottom borders height (left and right) during the page flip
        // This calls the borderanimator to animate the height
        // p_progress : progress of the page flip animation.
        // forward: if its a forward page flipping
        //---------------------------------------------
        public void SetBottomBorderHeight( float p_progress, bool forward )
        {  
        	float l_imageHeight = 8f;
            float l_percentageOfWidthPerPage = (1f / ( (m_bookData.Pages.Length / 2) - 2)) * l_imageHeight;
            
            float l_leftBorderHeightInSteps = BOTTOM_BORDER_SMALLER_HEIGHT + ( (m_currentFlip - 1f ) / ( ( m_bookData.Pages.Length / 2 ) - 2 ) ) * l_imageHeight;

			if (forward)
			{
				l_leftBorderHeightInSteps = l_leftBorderHeightInSteps - l_percentageOfWidthPerPage + (l_percentageOfWidthPerPage * p_progress);
            }
			else
			{
				l_leftBorderHeightInSteps = l_leftBorderHeightInSteps + l_percentageOfWidthPerPage - (l_percentageOfWidthPerPage * p_progress);
			}

            m_borderAnimator.SetBottomLeftHeight(l_leftBorderHeightInSteps, m_pageLeftText, -1);
            
            float l_rightborderHeightForThisPage = BOTTOM_BORDER_BIGGER_HEIGHT - l_leftBorderHeightInSteps + (BOTTOM_BORDER_SMALLER_HEIGHT);
            m_borderAnimator.SetBottomRightHeight(l_rightborderHeightForThisPage, m_pageRightText, -1);
        }

        //---------------------------------------------
        //This function simply set a active value in a animation
        // animList: the list of animations (animation coccurance)
        // active: if the animation must be active or inactive
        //---------------------------------------------
        public void SetActiveAnimationList(List<BookAnimation> animList, bool active)
        {
            if (animList != null)
            {
                foreach (BookAnimation anim in animList)
                {
                    anim.gameObject.SetActive(active);
                }
            }
        }

        //################################################################################
        // PageFlipAnimator : UpdateAnimShaderValues
        //################################################################################
        // p_animList: if list of animations from a specific state to update
        // p_v1: animation vertice 1 position
        // p_v2: animation vertice 2 position
        //--------------------------------------------------------------------------
        //This function calculates the shader position for the animation
        //--------------------------------------------------------------------------
		//This function just update animations animations to its correct cut shader position
		//it uses the RectTransform position and size to calculate its position based on
		//the page size and position.
		public void UpdateAnimShaderValues(List<BookAnimation> p_animList, Vector2 p_v1, Vector2 p_v2)
		{
			if (p_animList == null)
			{
				return;
			}

			foreach (BookAnimation l_anim in p_animList)
			{
                Material l_material = l_anim.GetComponent<RawImage>().materialForRendering;
                //get the RectTransform anchor position from the itens
                float l_posX = l_anim.GetComponent<RectTransform>().anchoredPosition.x;
                float l_posY = l_anim.GetComponent<RectTransform>().anchoredPosition.y;

                //get the width/height of the rectTransform from the items
                float l_objWidth = l_anim.GetComponent<RectTransform>().sizeDelta.x;
                float l_objHeight = l_anim.GetComponent<RectTransform>().sizeDelta.y;

                //calculat the value: (page margin - expected object X position) / object width
                //X position from the anchor px
				float l_calcX1 = (380f * p_v1.x - l_posX) / l_objWidth;
                //calculat the value: (page margin - expected object Y position) / object height
                //Y position from the anchor px
				float l_calcY1 = ((520f * (1 - p_v1.y)) + l_posY) / l_objHeight;

                float l_calcX2 = (380f * p_v2.x - l_posX) / l_objWidth;
                float l_calcY2 = ((520f * (1 - p_v2.y)) + l_posY) / l_objHeight;

                LineCutterShaderUtils.StartLineCutterShader (l_material);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1x, l_calcX1);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex1y, 1 - l_calcY1);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2x, l_calcX2);
				BookplayerShaderUtils.SetFloat (l_material, BookplayerShaderUtils.m_spVertex2y, 1 - l_calcY2);
			}
		}
     

        //---------------------------------------------
        //This function change from rounder to non-rounder sprites of the cover border
        // p_progress: progress of the animation that is running
        // p_forward: if the animation is foward or not
        //---------------------------------------------
        private void UpdateCoverSprite(float p_progress, bool p_isFoward)
        {
			if (p_isFoward)
			{
                if (m_currentFlip == 0 || m_currentFlip == 1)
                {
                    if (p_progress > 0.3f)
                    {
                        //sprite normal
                        SetNonRoundedBorder();
                    }
                    else
                    {
                        //sprite rounder
                        SetRoundedBorder();
                    }
                }
                else if(m_currentFlip == (m_bookData.Pages.Length / 2))
                {
                    if (p_progress > 0.7f)
                    {
						//sprite rounder
						SetRoundedBorder();
                    }
                    else
                    {
                        //sprite normal
                        SetNonRoundedBorder();
                    }
                }
			}
			else
			{
                if (m_currentFlip == 0)
                {
                    if (p_progress < 0.7f)
                    {
                        //sprite normal
                        SetNonRoundedBorder();
                    }
                    else
                    {
                        //sprite rounder
                        SetRoundedBorder();
                    }
                }
                else if (m_currentFlip == (m_bookData.Pages.Length / 2) - 1)
                {
                    if (p_progress < 0.3f)
                    {
                        //sprite rounder
                        SetRoundedBorder();
                    }
                    else
                    {
                        //sprite normal
                        SetNonRoundedBorder();
                    }
                }               
			}
        }

        //---------------------------------------------
        //This function set the rounder and not border, all the related objects
        ////---------------------------------------------
        private void SetRoundedBorder()
        {
            if (m_usingRoundedBorder == false)
            {
                m_FrontCoverController.GetComponent<Image>().sprite = m_CoverImageRounded;
                m_BackCoverController.GetComponent<Image>().sprite = m_CoverImageRounded;

				Vector2 l_sizeDelta = m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta;
                m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta = new Vector2(l_sizeDelta.x, 272f);

                m_usingRoundedBorder = true;
            }
        }

        //---------------------------------------------
        //This function set the rounder and not border, all the related objects
        ////---------------------------------------------
        private void SetNonRoundedBorder()
        {
			if (m_usingRoundedBorder)
			{
                m_FrontCoverController.GetComponent<Image>().sprite = m_CoverImageNonRounded;
                m_BackCoverController.GetComponent<Image>().sprite = m_CoverImageNonRounded;

				Vector2 l_sizeDelta = m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta;
                m_coverBorderMiddle.GetComponent<RectTransform>().sizeDelta = new Vector2(l_sizeDelta.x, MIDLE_BORDER_ORIGINAL_HEIGHT);

                m_usingRoundedBorder = false;
			}
        }

        //---------------------------------------------
        //This function updates the highlights on the book that must be shown
        //and when the pause after page settings are enable on json will not allow
        //to show any new highlight on the current page. It will set the audio time before
        //the pauseBreaker as the  target time to show the highlight
        //---------------------------------------------
        public void UpdateHighlights()
        {
			if (m_currentFlip != 0)
			{
				float l_time = m_audioPlayer.GetCurrentAudioTime ();

				if (m_shouldPauseAfterPageFinish && !m_audioPlayer.m_disablePauseAfterPage && m_bookData.Pages [m_currentFlip * 2].BreakPos != null)
				{
					float l_currentPause = m_bookData.Pages [m_currentFlip * 2].BreakPos.Value * 0.999f;

					if (l_time > l_currentPause) {
						l_time = l_currentPause;
					}
				}

                m_highlightPlayer.UpdateHighlights(l_time);
			}
        }
    }
}
