/*
 * Builds a movie theater menu from bundled JSON. Awake instantiates the scroll UI prefab and
 * caches its header, scrollbar and grid containers. CreateStaticButtons then turns each top-level
 * navigation child into a header tab and fills the matching grid container with a Play All button
 * and one thumbnail per activity. Header child i, container child i, m_color[i] and
 * m_buttonsList[i] all belong to tab i, and m_currentId selects among them. Each frame the header
 * slides up or back following ScrollHandle's drag direction, and selecting a tab shows its grid
 * and replays a pop-in scale animation.
 */
using UnityEngine;
using CYDAVIK.Core.V1;
using CYDAVIK.Pages.V1;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using System.Collections;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.MovieTheater.V1
{
    public class MoviesDynamicGridPage : BasePage
    {
        /// <summary>
        /// One inner list per tab, appended in tab order so the outer index equals the tab index;
        /// element 0 of each inner list is the Play All button.
        /// </summary>
        private List<List<ThumbnailButton>> m_buttonsList = null;
        private GameObject m_theatreScrollPrefab = null;
        private GameObject m_theatreItemPrefab = null;
        private Vector3 m_startPositionContainer;
        private GameObject m_wrapper;
        
        private RectTransform m_header;
        private Transform m_theatreScroll = null;
        /// <summary>
        /// The Mask object; its children are the per-tab grid containers, indexed like the header
        /// toggles.
        /// </summary>
        private Transform m_theatreScroolContainer = null;
        private ScrollHandle m_scrollHandler = null;
        private ToggleGroup m_toggleGroup = null;
        private Scrollbar m_scrollBar = null;
        /// <summary>
        /// Set once the first grid animation has been launched from Update; nothing shown resets
        /// it, so later animations come only from tab selection.
        /// </summary>
        private bool m_isStart = false;
        private int m_currentId = 0;
        /// <summary>
        /// Header animation clock, kept within [0, m_duration]; it grows while dragging in the
        /// positive direction and shrinks otherwise.
        /// </summary>
        private float m_currentTime;
        private float m_startValue;
        /// <summary>
        /// Last non-zero scroll direction, kept so the header keeps moving after the drag stops and
        /// ScrollHandle reports 0.
        /// </summary>
        private float m_lastDir = 0;
        private Vector3 m_startPos = Vector3.zero;
        private Vector3 m_endPos = new Vector3(0, 100, 0);
        private float m_duration = 1;
        private float m_endValue = 1;
        private float m_minAnimationTime = .25f;
        private float m_maxAnimationTIme = .9f;
        private string m_url = "https://www.kids-portal.example/";

        /// <summary>
        /// Tab background colors indexed by tab; the four entries cover tabs 0 to 3, and the same
        /// color tints that tab's Play All image.
        /// </summary>
        private Color[] m_color = new Color[]
            {
                new Color(105 / 255.0f, 131 / 255.0f, 12 / 255.0f),
                new Color(125 / 255.0f, 12 / 255.0f, 108 / 255.0f),
                new Color(207 / 255.0f, 126 / 255.0f, 16 / 255.0f),
                new Color(25 / 255.0f, 84 / 255.0f, 186 / 255.0f)
            };

        protected override void Awake()
        {
            Debug.Log(Application.persistentDataPath);
            m_buttonsList = new List<List<ThumbnailButton>>();
            m_theatreScrollPrefab = Resources.Load("MovieTheaterScrollUI") as GameObject;
            m_theatreItemPrefab = Resources.Load("TheatreItem") as GameObject;
            Transform go = Instantiate(m_theatreScrollPrefab, Vector3.zero, Quaternion.identity).transform;
            m_theatreScroll = go.FindChild("Content/MovieTheater/ScreenTarget/NavigationUI/TheatreScroll");
            m_wrapper = m_theatreScroll.parent.gameObject;
            m_theatreScroll.localScale = Vector3.one;
            m_scrollHandler = m_theatreScroll.gameObject.AddComponent<ScrollHandle>();
            m_scrollHandler.scrollbarImages.Add(m_theatreScroll.FindChild("Scrollbar").GetComponent<Image>());
            m_scrollHandler.scrollbarImages.Add(m_theatreScroll.FindChild("Scrollbar/Sliding Area/Handle").GetComponent<Image>());
            m_header = m_theatreScroll.FindChild("Header/StaticItems").GetComponent<RectTransform>();
            m_toggleGroup = m_header.GetComponent<ToggleGroup>();
            m_scrollBar = m_theatreScroll.FindChild("Scrollbar").GetComponent<Scrollbar>();
            m_theatreScroolContainer = m_theatreScroll.transform.FindChild("Mask");
            // Remembered so every grid can be reset to the first container's starting position
            // before it animates.
            m_startPositionContainer = m_theatreScroolContainer.GetChild(0).localPosition;
            // Must run last, because it uses m_header and m_theatreScroolContainer assigned above.
            CreateStaticButtons();
        }

        void Update()
        {
            AnimateStaticButtons();
            AnimateDynamicButtons();
        }

        private void AnimateDynamicButtons()
        {
            if (m_isStart == true)
            {
                return;
            }

            // The wrapper is the parent of TheatreScroll. The grid animation waits until that UI
            // is actually visible in the hierarchy.
            if (m_wrapper.gameObject.activeInHierarchy == true)
            {
                m_isStart = true;
                StartCoroutine(AnimateItems(m_currentId));
            }
        }

        private IEnumerator AnimateItems(int id)
        {
            // Waiting until the end of the frame lets the layout settle before the content rect is
            // repositioned.
            yield return new WaitForEndOfFrame();
            RectTransform rect = m_theatreScroolContainer.GetChild(id).GetComponent<RectTransform>();
            // Points the ScrollRect at this tab's grid so scrolling moves the selected container.
            m_theatreScroll.GetComponent<ScrollRect>().content = rect;
            rect.localPosition = m_startPositionContainer;
            rect.gameObject.SetActive(true);
            List<float> cofs = new List<float>();
            List<float> durations = new List<float>();
            int itemsForAnim = 12;
            for (int i = 0; i < itemsForAnim; ++i)
            {
                cofs.Add(0);
                // Each of the first twelve buttons gets its own random duration between 0.25 and
                // 0.9 seconds, drawn in hundredths, so the items pop in out of step.
                float itemTime = (float)UnityEngine.Random.Range(m_minAnimationTime * 100, m_maxAnimationTIme * 100) / 100;
                durations.Add(itemTime);
            }
            // Each progress value is capped at 1, so the sum reaches the count only when every
            // item has finished. For example, twelve items all at 1 sum to 12.
            while (cofs.Sum() < cofs.Count)
            {
                for (int i = 0; i < itemsForAnim; ++i)
                {
                    // Progress advances by the frame time over that item's duration. With a 0.5 s
                    // duration and a 0.02 s frame, it gains 0.04 per frame.
                    cofs[i] += Time.deltaTime / durations[i];
                    cofs[i] = Mathf.Min(1, cofs[i]);

                    m_buttonsList[id][i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, cofs[i]);
                }
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }

        private void AnimateStaticButtons()
        {
            // At rest at the bottom position while not dragging upward, so there is nothing to
            // animate.
            if (m_header.localPosition == m_startPos && (m_scrollHandler.scrollDir == 0 || m_scrollHandler.scrollDir == -1))
            {
                return;
            }
            // At the top while not dragging downward. The scrollbar check lets a scrollbar value
            // of 0 still bring the header back.
            if (m_header.localPosition == m_endPos && (m_scrollHandler.scrollDir == 0 || m_scrollHandler.scrollDir == 1) && m_scrollBar.value > 0)
            {
                return;
            }

            // A scrollbar value of 0 forces the header back toward its start position regardless
            // of drag direction.
            if (m_scrollBar.value == 0)
            {
                m_lastDir = -1;
            }
            else if (m_scrollHandler.scrollDir != 0)
            {
                m_lastDir = m_scrollHandler.scrollDir;
            }

            if (m_lastDir > 0)
            {
                m_currentTime += Time.deltaTime;

            }
            else if (m_lastDir < 0)
            {
                m_currentTime -= Time.deltaTime;
            }
            m_currentTime = Mathf.Max(0, m_currentTime);
            m_currentTime = Mathf.Min(m_duration, m_currentTime);
            float current = m_currentTime;
            if (m_lastDir < 0)
            {
                // When reversing, the clock counts down. Flipping it makes eased progress run 0→1
                // from the end position back to the start.
                current = m_duration - current;
            }
            float value;

            // The ends are set exactly rather than eased. With m_duration 1, a current of 1 is the
            // full duration.
            if (current == 0)
            {
                value = 0;
            }
            else if (current == 1)
            {
                value = 1;
            }
            else
            {
                // With start 0, end 1 and duration 1: a current of 0.25 gives 0.0625, and a
                // current of 0.75 gives 0.9375.
                value = CalculateValueByEasing(current, m_startValue, m_endValue, m_duration);
            }

            Vector3 pos;

            if (m_lastDir > 0)
            {

                pos = Vector3.Lerp(m_startPos, m_endPos, value);
            }
            else
            {

                pos = Vector3.Lerp(m_endPos, m_startPos, value);
            }

            m_header.localPosition = pos;
        }

        /// <summary>
        /// Cubic ease-in-out: t is time, b is the start value, c is the change and d is the
        /// duration. The first half accelerates as c/2·t³; the second half mirrors it around the
        /// midpoint.
        /// </summary>
        private float CalculateValueByEasing(float tP, float bP, float cP, float dP)
        {
            tP /= dP / 2;
            if (tP < 1) return cP / 2 * tP * tP * tP + bP;
            tP -= 2;
            return cP / 2 * (tP * tP * tP + 2) + bP;
        }

        public void CreateStaticButtons()
        {
            StaticButtonsStructure staticButtons = LoadStaticFromJson();
            // Only the children of the first navigation node become tabs; each index i must have a
            // matching header child, container child and m_color entry.
            List<StaticNavigateNode> param = staticButtons.payload.navigationNodes[0].childNodes;

            for (int i = 0; i < param.Count; ++i)
            {
                string navigationText = param[i].navigationNodeLabel;
                Transform container = m_header.GetChild(i);
                Toggle btnToggle = container.GetComponent<Toggle>();
                btnToggle.onValueChanged.AddListener(OnValueChanged);
                container.FindChild("LabelText").GetComponent<TextMeshProUGUI>().text = navigationText;
                container.GetComponent<Image>().color = m_color[i];
                TextAsset textAsset = Resources.Load("jsons/theatrebuttons") as TextAsset;
                // Every tab is filled from the same theatrebuttons JSON. The call order appends
                // m_buttonsList entries in tab order.
                CreateMovieSelectionMenu(m_color[i], m_theatreScroolContainer.GetChild(i), textAsset.text);
            }
        }

        public void OnValueChanged(bool val)
        {
            // Ignores the off events that toggles in the group fire when they are deselected.
            if (val == true)
            {
                Toggle toggle = m_toggleGroup.ActiveToggles().FirstOrDefault();
                Transform newChild = toggle.transform;

                // Walks header children and containers by the same index. The container matching
                // the active toggle becomes current and animates; all other containers are hidden.
                for (int i = 0; i < m_header.childCount; ++i)
                {
                    GameObject go = m_theatreScroolContainer.GetChild(i).gameObject;
                    if (m_header.GetChild(i).Equals(newChild))
                    {
                        m_currentId = i;
                        StartCoroutine(AnimateItems(m_currentId));
                    }
                    else
                    {
                        go.SetActive(false);
                    }
                }
            }
        }

        public void CreateMovieSelectionMenu(Color playAllColor, Transform container, string json)
        {
            m_buttonsList.Add(new List<ThumbnailButton>());

            ButtonsInfo msdr = LoadObjectFromJson(json);

            int count = msdr.activityIds.Count;

            // The Play All button comes first and has no buttonInfo, which is how GetVideosIds
            // skips it.
            GameObject firstItem = InstantiateItem(container);
            firstItem.transform.FindChild("Text").GetComponent<Text>().text = "Play All Videos";
            ThumbnailButton firstTh = firstItem.AddComponent<ThumbnailButton>();
            firstTh.mvDynGridMenu = this;
            firstTh.type = ThumbnailButton.ButtonType.PLAY_ALL;
            firstItem.transform.FindChild("Image").GetComponent<Image>().color = playAllColor;
            m_buttonsList[m_buttonsList.Count - 1].Add(firstTh);
            for (int i = 0; i < count; ++i)
            {
                // Activities are added in activityIds order. An id with no entry in activityInfo
                // is logged and gets no button.
                if (msdr.activityInfo.ContainsKey(msdr.activityIds[i]))
                {
                    ButtonStructure item = msdr.activityInfo[msdr.activityIds[i]];
                    GameObject go = InstantiateItem(container);
                    Image im = go.transform.FindChild("Image").GetComponent<Image>();
                    im.material = null;
                    Text tx = go.transform.FindChild("Text").GetComponent<Text>();
                    ThumbnailButton th = go.AddComponent<ThumbnailButton>();
                    th.mvDynGridMenu = this;
                    MovieButtonInfo mbInfo = new MovieButtonInfo(im, tx, item);
                    th.buttonInfo = mbInfo;
                    th.type = ThumbnailButton.ButtonType.ORDINARY;
                    tx.text = item.iconText;

                    m_buttonsList[m_buttonsList.Count - 1].Add(th);
                    // Thumbnails download in parallel and fill in as each request finishes.
                    StartCoroutine(LoadAndSetSprite(mbInfo));
                }
                else
                {
                    Debug.LogError("Activity didn't find by id!");
                }
            }

            AdjustContainer(m_buttonsList.Count - 1, container);
        }

        private GameObject InstantiateItem(Transform container)
        {
            GameObject container1 = Instantiate(m_theatreItemPrefab, Vector3.one, Quaternion.identity);
            container1.transform.SetParent(container);
            // Reset after parenting so items keep the prefab's unit scale inside the grid.
            container1.transform.localScale = Vector3.one;
            return container1;
        }

        private IEnumerator LoadAndSetSprite(MovieButtonInfo btnInfo)
        {
            // The icon path from the JSON is appended to the base address m_url.
            string url = m_url + btnInfo.buttonStruct.icon;

            using (WWW www = new WWW(url))
            {
                yield return www;
                Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);
                // The sprite uses the full texture, a centered pivot and 100 pixels per unit.
                btnInfo.areaImage.sprite = Sprite.Create(www.texture, rec, new Vector2(0.5f, 0.5f), 100);
                yield return null;
            }
        }

        private void AdjustContainer(int id, Transform container)
        {
            GridLayoutGroup layoutGroup = container.GetComponent<GridLayoutGroup>();

            float rowSpacing = layoutGroup.spacing.y;
            float y = layoutGroup.cellSize.y;
            // Rows are rounded up: with 13 buttons and a constraint of 4 columns, rows = 4.
            float rows = Mathf.Ceil(m_buttonsList[id].Count / (float)layoutGroup.constraintCount);
            // Adds three extra cell heights of room. With a cell height of 200 and spacing of 10,
            // four rows give 200·7 + 40 = 1440.
            float newHeight = y * (rows + 3) + (rows * rowSpacing) ;
            RectTransform rectC = layoutGroup.transform.GetComponent<RectTransform>();

            rectC.sizeDelta = new Vector2(rectC.sizeDelta.x, newHeight);
        }

        private StaticButtonsStructure LoadStaticFromJson()
        {
            TextAsset textAsset = Resources.Load("jsons/statictheatrebuttons") as TextAsset;
            StaticButtonsStructure buttonStructure= Newtonsoft.Json.JsonConvert.DeserializeObject<StaticButtonsStructure>(textAsset.text);
            return buttonStructure;
        }

        private ButtonsInfo LoadObjectFromJson(string json)
        {
            ButtonsInfo buttonStructure = Newtonsoft.Json.JsonConvert.DeserializeObject<ButtonsInfo>(json);
            return buttonStructure;
        }

        /// <summary>
        /// Collects the url field of every ordinary button in the current tab, in grid order; the
        /// Play All button is skipped because its buttonInfo is null.
        /// </summary>
        public string[] GetVideosIds()
        {
            List<string> videos = new List<string>();
            for (int i = 0; i < m_buttonsList[m_currentId].Count; ++i)
            {
                if (m_buttonsList[m_currentId][i].buttonInfo != null)
                {
                    videos.Add(m_buttonsList[m_currentId][i].buttonInfo.buttonStruct.url);
                }
            }
            return videos.ToArray();
        }
    }
}
