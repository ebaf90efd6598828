using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Animation
{
    public class AnimationManager : MonoBehaviour
    {



        /********************************************
    * VARIABLES
    * *****************************************/
        public const string PREFAB_NAME = "animationManager_prefab_bookplayer";
        private const string CONTAINER_NAME = "BookContainer";
        private const string INSTANCE_NAME = "AnimationManager";

        private JsonPage[] m_pageArray;
        PageFlipAnimator m_pageFlipAnimator;
        //All animations that will be created
        List<BookAnimation> m_animationList;
        //Only current page animations
        List<BookAnimation> m_currentPageAnimationList;
        //Currewnt flip, used to avoid animations re-intialization
        int m_currentFlip;

        /********************************************
    * PROPERTIES
    * *****************************************/
        public List<BookAnimation> AnimationList
        {
            get { return m_animationList; }
        }


        public static AnimationManager Create()
        {
            GameObject AnimationManagerObj = (GameObject)GameObject.Instantiate(UIMainManager.m_uiPrefabs.m_uiAnimationManager);
            AnimationManagerObj.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform,false);
            AnimationManagerObj.name = INSTANCE_NAME;
            AnimationManager animationManager = AnimationManagerObj.GetComponent<AnimationManager>();
            return animationManager;
        }

        /* Initialize all the animations parameters. Also set they've their corresponding page renderer set
        */
        public void Initialize(string p_bookId, JsonPage[] p_pageArray, PageFlipAnimator p_pageFlipAnimator)
        {

            m_pageArray = p_pageArray;
            this.m_pageFlipAnimator = p_pageFlipAnimator;
            m_currentFlip = -1;

            m_animationList = new List<BookAnimation>();
            m_currentPageAnimationList = new List<BookAnimation>();

            //Preload animations in graphic player
            GraphicManager.Initialize(LayerMask.NameToLayer("GraphicPlayer"));

            for (int i = 0; i < m_pageArray.Length; i++)
            {
                for (int j = 0; j < m_pageArray[i].Animations.Length; j++)
                {


                    GameObject pageObj = null;
                    if (i % 2 == 1)
                    {
                        pageObj = p_pageFlipAnimator.m_pageAnimationContainerLeft;
                    }
                    else
                    {
                        pageObj = p_pageFlipAnimator.m_pageAnimationContainerRight;
                    }

                    BookAnimation anim = BookAnimation.Create(pageObj, p_bookId, m_pageArray[i].Animations[j]);
                    anim.PageIndex = i;
                    anim.AnimationManager = this;
                    m_animationList.Add(anim);
                }

            }


        }



        /* Update aniamtions by current page index
        * */
        public void UpdateTime(float time, bool paused = false)
        {


            if (m_pageFlipAnimator.m_isFlipping)
            {
                return;
            }

            //Initialize animations for current pahe only
            if (m_pageFlipAnimator.CurrentFlip != m_currentFlip)
            {
                StopAllDefaultAnimations();

                //Clear previous page animations if present
                m_currentPageAnimationList.Clear();

                //Get animations for page on left
                List<BookAnimation> leftPageAnimations = GetAnimationsByPageIndex((m_pageFlipAnimator.CurrentFlip * 2) - 1);
                //Get animations for page on right
                List<BookAnimation> rightPageAnimations = GetAnimationsByPageIndex(m_pageFlipAnimator.CurrentFlip * 2);

                //Add animations from page on right to those on left
                leftPageAnimations.AddRange(rightPageAnimations);

                foreach (BookAnimation anim in leftPageAnimations)
                {
                    m_currentPageAnimationList.Add(anim);
                }
            }
            else
            {
                foreach (BookAnimation anim in m_currentPageAnimationList)
                {
                    if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover && time > anim.JsonAnimation.playpos && !anim.GraphicAnim.IsPlaying())
                    {
                        anim.GraphicAnim.Play();
                        if (paused) anim.GraphicAnim.Stop();
                    }
                    if (anim.GraphicAnim.IsPlaying() && time > (anim.JsonAnimation.playpos + anim.JsonAnimation.duration))
                    {
                        anim.GraphicAnim.Stop();
                    }

                    if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                    {
                        if (time < anim.JsonAnimation.playpos)
                        {
                            anim.GraphicAnim.GoToAndStop(0);
                        }
                        else if (time > anim.JsonAnimation.playpos + anim.JsonAnimation.duration)
                        {
                            int targetEndFrame = Mathf.RoundToInt(anim.JsonAnimation.duration * anim.GraphicAnim.GetFrameRate()) + 1;
                            anim.GraphicAnim.GoToAndStop(targetEndFrame);
                        }

                    }
                }
            }

            m_currentFlip = m_pageFlipAnimator.CurrentFlip;
        }

        public bool IsAnimationPlaying()
        {
            foreach (BookAnimation anim in m_animationList)
            {
                if (anim.GraphicAnim.IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }

        /* Pause all animations in the current page
       * */
        public void PauseAllAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                anim.GraphicAnim.Stop();
            }
        }

        /* Pause all deffault too animations in the current page
       */
        public void PauseAllDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.Stop();
                }
            }
        }

        /* Pause all non defult animations in the current page
         */
        public void PauseAllNonDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.JsonAnimation.playOnClick || anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.Stop();
                }
            }
        }

        public void StopAllDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.GoToAndStop(0);
                }
            }
        }

        /* Stop all non default animations in the current page
        */
        public void StopAllNonDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.JsonAnimation.playOnClick || anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.GoToAndStop(0);
                }
            }
        }

        /* Pause all non default animations except one
        * */
        public void PauseAllNonDefaultAnimationsExcept(BookAnimation animNoPause)
        {
            foreach (BookAnimation anim in m_animationList)
            {
                if (anim != animNoPause)
                {
                    if (anim.JsonAnimation.playOnHover || anim.JsonAnimation.playOnClick)
                    {
                        anim.GraphicAnim.Stop();
                    }
                }
            }
        }

        /* Stop all non default animations except one
       * */
        public void StopAllNonDefaultAnimationsExcept(BookAnimation animNoPause)
        {
            foreach (BookAnimation anim in m_animationList)
            {
                if (anim != animNoPause)
                {
                    if (anim.JsonAnimation.playOnHover || anim.JsonAnimation.playOnClick)
                    {
                        anim.GraphicAnim.GoToAndStop(0);
                    }
                }
            }
        }

        /* Resume all animation playing in this page
        * */
        public void ResumeAllAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.GraphicAnim.IsPlaying())
                {
                    anim.GraphicAnim.Play();
                }
            }
        }
        /*
        * Update animations for a specific time
        */
        public void AdjustAnimationsFrame(float time)
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if ((time > anim.JsonAnimation.playpos) && (time < anim.JsonAnimation.playpos + anim.JsonAnimation.duration))
                {
                    if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                    {
                        float animationDuration = anim.GraphicAnim.GetTotalTime();
                        float currentTime = time - anim.JsonAnimation.playpos;
                        float currentTimeProgress = (currentTime / animationDuration);
                        currentTimeProgress = currentTimeProgress - ((int)currentTimeProgress);
                        int currentFrame = (int)(currentTimeProgress * anim.GraphicAnim.GetTotalFrames());
                        anim.GraphicAnim.GoToAndStop(currentFrame);
                    }
                }

                if ((time > (anim.JsonAnimation.playpos + anim.JsonAnimation.duration)) && (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover))
                {
                    int targetEndFrame = Mathf.RoundToInt(anim.JsonAnimation.duration * anim.GraphicAnim.GetFrameRate()) + 1;
                    anim.GraphicAnim.GoToAndStop(targetEndFrame);
                }
            }
        }

        /* Get all animations by page index
        */
        public List<BookAnimation> GetAnimationsByPageIndex(int p_pageIndex)
        {
#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_TIZEN || UNITY_PLAYSTATION_4
            return m_animationList.FindAll(delegate (BookAnimation elem)
            {
                return elem.PageIndex == p_pageIndex;
            });
#else
            return m_animationList.FindAll(elem => elem.PageIndex == p_pageIndex);
#endif
        }
    }
}
