/*
 * Builds one interactive animation tile for a book page: it loads a graphic animation from the
 * book's bundle, renders it through the animation's own camera into a render texture, and shows
 * that texture in a RawImage on the page container. AnimationManager creates each tile through
 * Create, then sets PageIndex and AnimationManager, and drives the time-based playback of default
 * animations. Click and hover animations start through OnClick instead, which first asks the
 * manager to rewind the other non-default animations. Hover animations restart themselves in
 * Update when they reach the last frame. Tiles are created inactive.
 */
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Animation
{
    public class BookAnimation : MonoBehaviour
    {

        /********************************************
     * CONSTANTS
     * *****************************************/
        const int ADJUSTMENT_X = 1;
        const int ADJUSTMENT_Y = 2;

        /********************************************
         * VARIABLES
         * *****************************************/

        int m_pageIndex;



        GraphicAnimation m_graphicAnim;
        JsonAnimation m_jsonAnim;

        /********************************************
         * REFERENCES
         * *****************************************/
         AnimationManager m_animationManager;

        /********************************************
    * PROPERTIES
    * *****************************************/
        public int PageIndex
        {
            get { return m_pageIndex; }
            set { m_pageIndex = value; }
        }

        public GraphicAnimation GraphicAnim
        {
            get { return m_graphicAnim; }
        }

        public JsonAnimation JsonAnimation
        {
            get { return m_jsonAnim; }
        }

        public AnimationManager AnimationManager
        {
            get { return m_animationManager; }
            set { m_animationManager = value; }
        }


        /************************************************
        * METHODS
        * *************************************************/
        public static BookAnimation Create(GameObject p_pageObj, string p_bookId, JsonAnimation p_anim)
        {
            GameObject animObj = new GameObject();

            BookAnimation anim = animObj.AddComponent<BookAnimation>();
            anim.m_graphicAnim = GraphicManager.LoadAnimation(p_anim.animation_path, BookContentManager.instance.BookBundle);

            anim.m_jsonAnim = p_anim;
            // Only default animations, those neither on click nor on hover, loop on their own; the
            // others play once per trigger.
            anim.m_graphicAnim.SetLoop(!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover);

            anim.gameObject.AddComponent<Button>();
            anim.gameObject.AddComponent<BoxCollider2D>();
            anim.gameObject.layer = 6;

            // The depth buffer is 12 bits on low-end devices instead of 24.
            int textureBits = BookContentManager.instance.IsLowEndDevice() ? 12 : 24;

            RenderTexture rt = new RenderTexture((int)anim.m_graphicAnim.GetSize().x, (int)anim.m_graphicAnim.GetSize().y, textureBits);

            if (BookContentManager.instance.IsLowEndDevice())
            {
                rt.antiAliasing = 1;
                rt.anisoLevel = 0;
                rt.filterMode = FilterMode.Point;
                rt.generateMips = false;
            }
            else
            {
                rt.antiAliasing = 2;
                rt.anisoLevel = 0;
                rt.filterMode = FilterMode.Bilinear;
                rt.generateMips = false;
            }

            anim.m_graphicAnim.SetRenderToTexture(rt, LayerMask.NameToLayer("GraphicPlayer"));

            animObj.transform.SetParent(p_pageObj.transform,false);

            animObj.name = "Animation";
            animObj.AddComponent<RawImage>().texture = rt;
            animObj.GetComponent<RawImage>().material = new Material(Shader.Find("UI/LineCutter"));

            animObj.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            animObj.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            animObj.GetComponent<RectTransform>().pivot = new Vector2(0, 1);

            // Positions are measured from the page's top-left corner, so y is negated; for
            // example, x=100 and y=50 give (101, -52).
            animObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(p_anim.x + ADJUSTMENT_X, -(p_anim.y + ADJUSTMENT_Y));
            animObj.GetComponent<RectTransform>().sizeDelta = new Vector2(p_anim.width, p_anim.height);
            animObj.SetActive(false);

            Camera cam = anim.m_graphicAnim.GetCamera();
            // Centres the camera on the animation at 100 pixels per unit: a 400x300 animation
            // gives a local position of (2, -1.5) and an orthographic size of 1.5.
            cam.transform.localPosition = new Vector3((anim.m_graphicAnim.GetSize().x / 200f), -(anim.m_graphicAnim.GetSize().y / 200f), cam.transform.position.z);
            cam.orthographicSize = (anim.m_graphicAnim.GetSize().y / 200f);
            // The texture is resized to a square no larger than the screen's smaller side or 1024;
            // for example, 1920x1080 gives 1024 and 800x600 gives 600. Low-end devices always use
            // 192.
            int renderSize = Mathf.Min(new int[] { Screen.width, Screen.height, (1024) });

            if (BookContentManager.instance.IsLowEndDevice())
            {
                renderSize = 192;
            }

            rt.width = renderSize;
            rt.height = renderSize;

            return anim;
        }

        public void OnClick()
        {
            // A stopped animation sitting on its last frame is rewound so that a new click replays
            // it from the start.
            if (!IsPlaying() && m_graphicAnim.GetCurrenFrame() == (m_graphicAnim.GetTotalFrames() - 1))
            {
                m_graphicAnim.GoToAndStop(0);
            }

            // Rewinds every other click or hover animation in the whole book so that only this one
            // runs; this needs AnimationManager to have been set.
            m_animationManager.StopAllNonDefaultAnimationsExcept(this);
            m_graphicAnim.Play();
        }

        /* IsPlaying
         * */
        public bool IsPlaying()
        {
            return m_graphicAnim.IsPlaying();
        }

        public void OnStop()
        {
            m_graphicAnim.Stop();
        }

        void Update()
        {
            // Hover animations are not set to loop, so they are rewound and replayed here, checked
            // every frame, once they reach their last frame.
            if (m_jsonAnim.playOnHover)
            {
                if (m_graphicAnim.GetCurrenFrame() >= (m_graphicAnim.GetTotalFrames() - 1))
                {
                    m_graphicAnim.GoToAndStop(0);
                    m_graphicAnim.Play();
                }
            }
        }
    }
}
