/*
 * Displays one activity as an icon with a text label and loads its picture only once it is near
 * the visible area. Create instantiates the prefab under a parent, and Initialize stores the
 * activity data and fills the label. Each Update tests the icon's position against its
 * grandparent's bounds and, when visible, asks the assigned IconManager for the texture once.
 * OnIconLoaded turns the texture into the sprite and stops further requests. The iconManager
 * property must be set before the icon first becomes visible.
 */
using System;
using System.Text.RegularExpressions;
using CYDAVIK.Classroom.SubjectPage;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class GroupActivityIcon : MonoBehaviour
    {
        public static readonly string PREFAB_NAME = "GroupActivityIcon";
        private static readonly string STAR_PREFAB_NAME = "Star_";
        private static readonly Vector2 STAR_POS = new Vector2(58f, 0);

        [SerializeField]
        private Image m_iconImage;

        [SerializeField]
        private Text m_bottomLabelText;



        // Internal data
        protected string m_activityID;
        private string m_url;
        private string m_iconText;
        private string m_sound;
        private int m_plays;
        private string m_iconTextureUrl;
        private bool m_isLoaded;
        private bool m_isLoading;

        private IconManager m_iconManager;
        public IconManager iconManager { get { return m_iconManager; } set { m_iconManager = value; } }

        #region methods

        /// <summary>
        /// Method to initialize the icon element
        /// </summary>
        /// <param name="iconTexture"></param>
        /// <param name="activityId"></param>
        /// <param name="url"></param>
        /// <param name="iconText"></param>
        /// <param name="sound"></param>
        public void Initialize(string iconTexture, string activityId, string url, string iconText, string sound, int plays)
        {
            m_activityID = activityId;
            m_url = url;
            m_iconText = iconText;
            m_plays = plays;
            // The label is filled right away, while the texture URL is only stored for Update to
            // load later.
            PrepareTextLabel();
            m_iconTextureUrl = iconTexture;
        }

        /// <summary>
        /// Create a GroupActivityIcon instance as a child of the parent transform(also assign a name to the
        /// GroupActivityIcon instance)
        /// </summary>
        public static GroupActivityIcon Create(Transform parent)
        {
            // Each failure step logs and returns null. Passing false to SetParent keeps the
            // prefab's local layout under the parent.
            GameObject uiPrefab = Resources.Load(PREFAB_NAME) as GameObject;
            if (uiPrefab == null)
            {
                Debug.LogError("Original prefab load failed!");
                return null;
            }

            GameObject obj = UnityEngine.Object.Instantiate(uiPrefab);
            if (obj == null)
            {
                Debug.LogError("Instantiate GroupActivityIcon prefab failed!");
                return null;
            }
            obj.transform.SetParent(parent, false);
            GroupActivityIcon icon = null;

            icon = obj.GetComponent<GroupActivityIcon>();
            if (icon == null)
            {
                Debug.LogError("GroupActivityIcon prefab is corrupted");
                return null;
            }
            return icon;
        }

        /// <summary>
        /// Private method to load texture for the icon
        /// </summary>
        /// <param name="url"></param>
        private void LoadActivityIcon(string url)
        {
            string[] array;
            // The escaped sequence \/ is replaced with Path.AltDirectorySeparatorChar before the
            // single URL is passed to the icon manager.
            array = new[] { url.Replace("\\/", System.IO.Path.AltDirectorySeparatorChar.ToString()) };
            m_iconManager.LoadIcons(array, OnIconLoaded);
        }

        /// <summary>
        /// Method to initalize the star
        /// </summary>
        private void PrepareStars()
        {
            // The star prefab is chosen by play count; for example, 3 plays loads Star_3. It is
            // placed at STAR_POS relative to the icon.
            UnityEngine.Object obj = (Resources.Load(STAR_PREFAB_NAME + m_plays));
            if (obj == null)
            {
                Debug.LogError("Star prefab loading error!");
                return;
            }
            GameObject starObj = (UnityEngine.Object.Instantiate(obj) as GameObject);
            starObj.name = STAR_PREFAB_NAME + m_plays;
            starObj.transform.SetParent(transform, false);
            starObj.transform.localPosition = STAR_POS;

        }

        /// <summary>
        /// Method to initialize the field text
        /// </summary>
        private void PrepareTextLabel()
        {
            // The greedy pattern removes everything from the first { to the last }, so "a{b}c{d}e"
            // becomes "ae". Each run of three backslashes then becomes a newline.
            String pattern = @"(\{.*\})";
            String description = m_iconText;
            description = Regex.Replace(description, pattern, String.Empty);
            description = description.Replace(@"\\\", "\n");

            m_bottomLabelText.text = description;

        }

        /// <summary>
        /// Public method to be called by IconLoader when the icon loading is finished
        /// </summary>
        /// <param name="icon"></param>
        public void OnIconLoaded(Texture2D icon)
        {
            m_isLoading = false;
            // The sprite covers the whole texture with a centered pivot. Setting m_isLoaded stops
            // Update from requesting the texture again.
            m_iconImage.sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
            m_isLoaded = true;
        }

        /// <summary>
        /// Method to be called when the icon is clicked
        /// </summary>
        public void OnGroupActivityIconClick()
        {
            // Destroys the parent object, which removes this icon together with all its siblings.
            Destroy(transform.parent.gameObject);
        }

        #endregion
        private void Update()
        {
            // At most one load is requested at a time. m_isLoading stays true until OnIconLoaded
            // runs, and after that m_isLoaded blocks any further request.
            if (this.CheckVisibility() && !m_isLoaded && !m_isLoading)
            {
                string[] array;
                array = new[] { m_iconTextureUrl.Replace("\\/", System.IO.Path.AltDirectorySeparatorChar.ToString()) };
                m_isLoading = true;
                m_iconManager.LoadIcons(array, OnIconLoaded);
            }
        }
        /// <summary>
        /// temporary vissibility check solution
        /// </summary>
        /// <returns> true if GameObject is in the visible screen box; false if not</returns>
        private bool CheckVisibility()
        {

            // Uses the grandparent's rectangle as the visible area. Its world corners are reduced
            // to minimum and maximum values, so the box stays correct if the transform is rotated.
            RectTransform canvasCorners = this.transform.parent.parent.gameObject.GetComponent<RectTransform>();
            var currentCorners = new Vector3[4];
            canvasCorners.GetWorldCorners(currentCorners);
            Rect canvasRect = new Rect();
            //bottom-left corner
            canvasRect.x = Mathf.Min(currentCorners[0].x, currentCorners[1].x, currentCorners[2].x, currentCorners[3].x);
            canvasRect.y = Mathf.Min(currentCorners[0].y, currentCorners[1].y, currentCorners[2].y, currentCorners[3].y);
            //calculate width and height of canvas box
            canvasRect.width = Mathf.Max(currentCorners[0].x, currentCorners[1].x, currentCorners[2].x, currentCorners[3].x)
            - Mathf.Min(currentCorners[0].x, currentCorners[1].x, currentCorners[2].x, currentCorners[3].x);
            canvasRect.height = Mathf.Max(currentCorners[0].y, currentCorners[1].y, currentCorners[2].y, currentCorners[3].y)
            - Mathf.Min(currentCorners[0].y, currentCorners[1].y, currentCorners[2].y, currentCorners[3].y);
            RectTransform groupActivityRect = this.gameObject.GetComponent<RectTransform>();
            // The box is widened by the icon's full size and shifted by half of it, so the icon
            // counts as visible while its position is within half its size of the area. For
            // example, an area from x 0 to 100 with a 20-wide icon accepts x from -10 to 110.
            canvasRect.height = canvasRect.height + groupActivityRect.rect.height;
            canvasRect.width = canvasRect.width + groupActivityRect.rect.width;
            canvasRect.x = canvasRect.x - groupActivityRect.rect.width / 2;
            canvasRect.y = canvasRect.y - groupActivityRect.rect.height / 2;
            //Get the current position of the GameObject
            Vector3 vectorPosition = this.transform.position;

            // Only the x and y of the world position are tested.
            if (canvasRect.Contains(vectorPosition))
            {
                return true;
            }
            return false;

        }
    }
}
