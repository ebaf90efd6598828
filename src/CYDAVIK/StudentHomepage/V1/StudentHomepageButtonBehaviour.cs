/*
 * Drives the student homepage tiles. Each button class supplies its navigation target, ticket
 * text, carousel size and image URLs, either from the shared homepage payload or from its
 * serialized properties object. A click goes through OnClickHandler to ProcessNavigation, which
 * logs analytics and then either requests a scene load or opens a CategoryPopUp. The popup is
 * filled from a web-service response or, for Featured Activities without a payload, from a bundled
 * JSON text resource. Carousel buttons derived from MultiplyConditionsButtonBehaviour build one
 * background per page in Init, plus a character or a null placeholder, so Update can pin each
 * character to its background by index. Images are fetched by coroutines started on
 * PersistentScenesContainer, from a domain looked up through WebServicesWrapper.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using CYDAVIK.UnityAudio.V1;
using System.Collections;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using GAF.Core;
using System.IO;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.StudentHomepage.V1
{
    // Class for MyLearningPath button
    public class MyLearningPathButtonBehaviour : StudentHomepageButtonBehaviour
    {
        /// <summary>
        /// Set in Init from the first GAFMovieClip found on this object or its children; it stays
        /// null if there is none.
        /// </summary>
        protected GAFMovieClip m_gafAnimation;

        public override void Init(MarketLocation location)
        {
            base.Init(location);
            m_gafAnimation = GetComponentInChildren<GAFMovieClip>();
        }
    }

    // Class for Featured Activities button
    public class FeaturedActivitiesButtonBehaviour : StudentHomepageButtonBehaviour
    {
        public override bool isPayloadValid
        {
            get
            {
                // True only when the shared payload carries at least one featured activity; every
                // payload-based getter below checks this before reading the first entry.
                return payload != null && payload.m_featuredInfo.m_featuredActivities != null && payload.m_featuredInfo.m_featuredActivities.Count > 0;
            }
        }

        public override string ticketText
        {
            get
            {
                // With prize points of 25 the ticket reads "+25"; zero or negative points, or no
                // valid payload, fall back to the configured ticket text.
                return isPayloadValid && payload.m_featuredInfo.m_prizePoints > 0 ? "+" + payload.m_featuredInfo.m_prizePoints : base.ticketText;
            }
        }

        public override string navPendingId
        {
            get
            {
                if (isPayloadValid)
                {
                    // Only the first entry of m_featuredActivities.Values, in its enumeration
                    // order, is used; the same pick is repeated in jsonParams, navigationId and
                    // Init, so all of them refer to one activity.
                    StudentHomepageFeaturedActivityInfo currentInfo = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values)[0];
                    return currentInfo.m_id.ToString();
                }

                return base.navPendingId;
            }
        }

        public override string jsonParams
        {
            get
            {
                if (isPayloadValid)
                {
                    StudentHomepageFeaturedActivityInfo currentInfo = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values)[0];
                    // Wraps the id as a one-element JSON array, e.g. id 42 gives "[42]", which the
                    // base activity-group request sends as its arguments value.
                    return "[" + currentInfo.m_id.ToString() + "]";
                }

                return base.jsonParams;
            }
        }

        public override string groupActivityName
        {
            get
            {
                // Fixed name; the base OnGroupInfoRequestComplete passes it to the popup as its
                // header.
                return "Featured Activities";
            }
        }

        public override string navigationId
        {
            get
            {
                if (isPayloadValid)
                {
                    StudentHomepageFeaturedActivityInfo currentInfo = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values)[0];
                    // For an activity group this URL only has to be non-empty, because
                    // NavigateActivityGroup ignores the id it receives and builds its request from
                    // jsonParams.
                    return currentInfo.m_navigationUrl;
                }

                return base.navigationId;
            }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
            if (isPayloadValid)
            {
                StudentHomepageFeaturedActivityInfo currentInfo = new List<StudentHomepageFeaturedActivityInfo>(payload.m_featuredInfo.m_featuredActivities.Values)[0];
                // Loads the activity icon into the tile's main background image asynchronously.
                StartDownloadBackgroundImage(currentInfo.m_iconUrl, m_backgroundImage);
            }                

            // Writes into the serialized properties object, so from now on the inherited linkType
            // getter returns ACTIVITY_GROUP and a click with a valid payload opens the group
            // popup.
            m_propetries.m_linkType = LinkType.ACTIVITY_GROUP;
        }   
        
        protected override void ProcessNavigation()
        {
			Debug.Log("ProcessNavigation ==> ");
            // With a valid payload the base path runs: an analytics click, then the activity-group
            // web request built from jsonParams.
            if (isPayloadValid)
            {
                base.ProcessNavigation();
            }
            else
            {
                // Without a payload the popup is built once and filled from the "TestPayload" text
                // resource instead of a web request; on later clicks the popup already exists and
                // nothing more happens here.
                if (!m_activityGroupPopup)
                {
                    StudentHomepage studentHomepage = GetComponentInParent<StudentHomepage>();
                    m_activityGroupPopup = CategoryPopUp.Create(studentHomepage.transform);
                    TextAsset test = Resources.Load("TestPayload", typeof(TextAsset)) as TextAsset;

                    CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> json =
                        JsonConvert.DeserializeObject<CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(test.ToString());

                    OnGroupInfoRequestComplete(json);
                }
            }
			Debug.Log("<== ProcessNavigation");
        }

        /// <summary>
        /// Hides the base method with the same signature. Calls made inside this class reach this
        /// version, which gives the popup the header "headerText". The callback that the base
        /// NavigateActivityGroup passes still targets the base version, which uses
        /// groupActivityName.
        /// </summary>
        protected void OnGroupInfoRequestComplete(
            CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> jsonPayload)
        {

            CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> resonse = jsonPayload;
            string headerText = "headerText";
            StartCoroutine(m_activityGroupPopup.Initialize(resonse.m_payload, headerText));
        }
    }

    // Class for Thing To Do US button
    public class ThingsToDoUnitedStatesButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        /// <summary>
        /// Entries whose m_displayMethod equals this value open the subject-pages scene instead of
        /// following the configured link type.
        /// </summary>
        private const string SP_DISPLAY_METHOD = "subject_pages";
        private const string SP_NAVIGATE_SCENE = "html5/abc/subject_pages";

        public override bool isPayloadValid
        {
            get
            {
                // Only checks that the array exists; an empty array passes, and carouselDotNumber
                // then becomes zero.
                return payload != null && payload.m_thingsToDo != null;
            }
        }

        public override string navigationId
        {
            get             
            {
                // Reads the entry for the carousel page the view currently shows; without a view
                // it falls back to the configured navigation id.
                return isPayloadValid && view != null ? payload.m_thingsToDo[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].m_navigationUrl : base.navigationId;
            }
        }

        public override int carouselDotNumber
        {
            get
            {
                // One carousel page per things-to-do entry, e.g. three entries give three dots and
                // three backgrounds in Init.
                return isPayloadValid ? payload.m_thingsToDo.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_imagePath;
            }
            return null;
        }

        protected override void ProcessNavigation()
        {
            StudentHomepageScrollableButtonView scrollable = view as StudentHomepageScrollableButtonView;
            // -1 marks a view that is missing or not scrollable, and it fails the range check
            // below.
            int index = scrollable != null ? scrollable.carouselCurrentPage : -1;
            string id;
            string jsonParams;
            // The page index is range-checked before navigationId is read, because that getter
            // indexes m_thingsToDo with the same page.
            if (isPayloadValid && index > -1 && index < payload.m_thingsToDo.Length && !String.IsNullOrEmpty(navigationId) 
                && payload.m_thingsToDo[index].m_displayMethod == SP_DISPLAY_METHOD && SplitUrl(payload.m_thingsToDo[index].m_navigationUrl, out id, out jsonParams))
            {
                // The split id and parameters are handed to SessionManager before the load request
                // for the subject-pages scene is sent.
                SessionManager.SetSubjectPageIdAndParams(id, jsonParams);
                Transmitter.instance.Send(new LoadSceneSC(SP_NAVIGATE_SCENE));
            }
            else
            {
                // Any other entry, or a URL without a comma, takes the normal
                // analytics-plus-link-type path.
                base.ProcessNavigation();
            }
        }

        private bool SplitUrl(string url, out string id, out string jsonParams)
        {
            // Splits at the first comma only, so "12,{"a":1,"b":2}" yields id "12" and parameters
            // "{"a":1,"b":2}", with later commas kept.
            string[] components = url.Split(new char[]{ ',' }, 2);
            if (components != null && components.Length == 2)
            {
                id = components[0];
                jsonParams = components[1];
                return true;
            }
            else
            {
                // A URL with no comma gives no parameters, so both outputs are emptied and the
                // caller falls back to base navigation.
                id = jsonParams = string.Empty;
                return false;
            }
        }
    }

    // Class for Thing To Do INTL button
    public class ThingsToDoInternationalButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override bool isPayloadValid
        {
            get
            {
                return payload != null && payload.m_thingsToDo != null;
            }
        }

        public override string navigationId
        {
            get
            {
                return isPayloadValid ? payload.m_thingsToDo[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].m_navigationUrl : base.navigationId;
            }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
        }

        public override int carouselDotNumber
        {
            get
            {
                 return isPayloadValid ? payload.m_thingsToDo.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                // International entries supply separate background and character paths; Init
                // downloads the character path into a spawned character image for each page.
                return payload.m_thingsToDo[index].m_background_path;
            }
            return null;
        }

        public override string GetCharacterImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_character_path;
            }
            return base.GetCharacterImageUrl(index);
        }
    }

    // Class for Curriculum button
    public class WhatsNewButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override string navigationId
        {
            get
            {
                if (isPayloadValid && view != null)
                {
                    // Maps the current carousel page to a news id, then looks up the record by
                    // that id's string form: page 1 of ids [7, 9] uses key "9". A missing record
                    // falls back to the configured navigation id.
                    string currentId = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo currentInfo;
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(currentId, out currentInfo))
                    {
                        return currentInfo.m_link;
                    }
                }
                return base.navigationId;
            }
        }

        public override string jsonParams
        {
            get
            {
                // The link type comes from MultiplyConditionsButtonBehaviour, which checks whether
                // navigationId contains "/curricgroup", so this branch applies only when the
                // current news link points at such a group.
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    string currentId = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo currentInfo;
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(currentId, out currentInfo))
                    {
                        // Produces the activity id as a one-element array, e.g. "[15]", for the
                        // activity-group request.
                        return string.Format("[{0}]", currentInfo.m_activityId);
                    }
                }
                return base.jsonParams;
            }
        }

        public override string groupActivityName
        {
            get
            {
                if (linkType == LinkType.ACTIVITY_GROUP)
                {
                    string currentId = payload.m_whatsNewInfo.m_newsIds[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].ToString();
                    StudentHomepageNewsInfo currentInfo;
                    if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(currentId, out currentInfo))
                    {
                        // The news title becomes the popup header through the base
                        // OnGroupInfoRequestComplete.
                        return currentInfo.m_title;
                    }
                }
                return base.groupActivityName;
            }
        }

        public override bool isPayloadValid
        {
            get
            {
                // Needs at least one news id and a record table; ids without a matching record
                // still count as pages and fall back to configured values.
                return payload != null && payload.m_whatsNewInfo.m_newsIds != null && payload.m_whatsNewInfo.m_newsIds.Length > 0 && payload.m_whatsNewInfo.m_newsInfoRecords != null;
            }
        }

        public override int carouselDotNumber
        {
            get
            {
                return isPayloadValid ? payload.m_whatsNewInfo.m_newsIds.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                string currentId = payload.m_whatsNewInfo.m_newsIds[index].ToString();
                StudentHomepageNewsInfo currentInfo;
                if (payload.m_whatsNewInfo.m_newsInfoRecords.TryGetValue(currentId, out currentInfo))
                {
                    // For a page with no record this returns null, and Init then uses the matching
                    // additionalBackgrounds sprite.
                    return currentInfo.m_htmlImage;
                }
            }
            return null;
        }
    }

    // Class for Map button
    public class MapButtonBehaviour : StudentHomepageButtonBehaviour {}

    // Class for Clasroom button
    public class ClassroomButtonBehaviour : StudentHomepageButtonBehaviour
    {
        public override void ChangeSprites(KeyValuePair<string, string> spriteNames)
        {
            if (m_backgroundImage != null)
            {
                // Picks the background sprite named by the pair's Key and the character sprite
                // named by its Value from the configured lists; the first name match wins, and no
                // match leaves the current sprite unchanged.
                foreach (Sprite background in backgroundSprites)
                {
                    if (background.name == spriteNames.Key)
                    {
                        m_backgroundImage.sprite = background;
                        break;
                    }
                }
            }

            foreach (Sprite character in characterSprites)
            {
                if (character.name == spriteNames.Value)
                {
                    m_characterImage.sprite = character;
                    break;
                }
            }
        }
    }

    // Class for Farm button
    public class FarmButtonBehaviour : StudentHomepageButtonBehaviour { }

    // Class for Zoo button
    public class ZooButtonBehaviour : StudentHomepageButtonBehaviour { }

    // Class for 5 buttons
    public class MultiplyConditionsButtonBehaviour : StudentHomepageButtonBehaviour
    {
        // flag to be sure that all objects for the button were instantiated
        private bool m_imageObjectsInstantiated = false;

        /// <summary>
        /// Lists indexed by carousel page; Update pairs character i with background i, so character
        /// entries are padded with null where a page has none.
        /// </summary>
        private List<Image> m_instantiatedBackgrounds = new List<Image>();
        private List<Image> m_instantiatedCharacters = new List<Image>();

        // Virtual methods
        public virtual string GetBackgroundImageUrl(int index)
        {
            // Null or empty means no download, and Init uses the configured additionalBackgrounds
            // sprite for that page instead.
            return null;
        }

        public virtual string GetCharacterImageUrl(int index)
        {
            // Null or empty means that, with a valid payload, the page gets a null placeholder
            // instead of a character.
            return null;
        }

        public override LinkType linkType
        {
            get
            {
                // Any navigation id containing "/curricgroup", e.g. ".../curricgroup/5", is
                // treated as an activity group regardless of the configured link type.
                if (navigationId.Contains("/curricgroup"))
                {
                    return LinkType.ACTIVITY_GROUP;
                }

                return base.linkType;
            }
        }

        // Base methods
        public override void Init(MarketLocation location)
        {
            base.Init(location);

            Init2(location);
        }

        private void Init2(MarketLocation location)
        {            
            // A repeat Init with the same page count keeps the existing objects and only
            // re-downloads images. A changed count, e.g. 2 configured dots becoming 4 payload
            // entries, destroys everything and rebuilds.
            if (m_imageObjectsInstantiated && m_instantiatedBackgrounds.Count == carouselDotNumber)
            {
                ReplaceImages();
                return;
            }

            ClearImages();

            // One background per carousel page, parented under the view's background limiter.
            for (int i = 0; i < carouselDotNumber; i++)
            {
                Image background;

                // The international and US markets use different blank background prefabs.
                if (location == MarketLocation.INTERNATIONAL)
                {
                    background = (Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundIntBlank")) as GameObject).GetComponent<Image>();
                }
                else
                {
                    background = (Instantiate(ResourceLoader.Load("Views/Button/Components/BackgroundUsBlank")) as GameObject).GetComponent<Image>();
                }
                
                RectTransform backgroundTransform = background.transform as RectTransform;
                view.SetParentToBackgroundLimiter(backgroundTransform);
                m_instantiatedBackgrounds.Add(background);
                // GetComponentsInChildren lists the root's own Image first, so index 1 is the
                // nested Image that receives the page picture; the prefab must contain that second
                // Image.
                Image additionalBackgroundImage = backgroundTransform.GetComponentsInChildren<Image>(true)[1];
                if (isPayloadValid)
                {
                    if (!String.IsNullOrEmpty(GetBackgroundImageUrl(i)))
                    {
                        // Pages with a URL download into the nested image; the others take
                        // additionalBackgrounds[i], which must then have an entry for that page.
                        // Without a valid payload the nested image keeps the prefab's sprite.
                        StartDownloadBackgroundImage(GetBackgroundImageUrl(i), additionalBackgroundImage);
                    }
                    else
                    {
                        additionalBackgroundImage.sprite = additionalBackgrounds[i];
                    }
                }
                if (isPayloadValid)
                {
                    if (String.IsNullOrEmpty(GetCharacterImageUrl(i)))
                    {
                        // The null placeholder keeps character indices aligned with background
                        // indices for Update and ReplaceImages.
                        m_instantiatedCharacters.Add(null);
                        continue;
                    }

                    // SpawnCharacter has already appended the new Image to
                    // m_instantiatedCharacters.
                    GameObject characterObject = SpawnCharacter();
                    Image imageComponent = characterObject.GetComponent<Image>();
                    if (imageComponent != null)
                    {
                        StartDownloadBackgroundImage(GetCharacterImageUrl(i), imageComponent);
                    }
                }
                else if (additionalCharacters.Count > 0)
                {
                    // Without a payload, characters come from the configured list, one entry per
                    // page. Each is sized to its sprite's rect so it shows at native pixel size.
                    CharacterSpriteWithOffset info = additionalCharacters[i];
                    if (info.m_sprite != null)
                    {
                        GameObject characterObject = SpawnCharacter();
                        RectTransform characterTransform = characterObject.transform as RectTransform;
                        characterTransform.sizeDelta = new Vector2(additionalCharacters[i].m_sprite.rect.width, additionalCharacters[i].m_sprite.rect.height);
                        // Index i addresses the image SpawnCharacter just appended, which holds
                        // only while every earlier page added exactly one entry to the list.
                        m_instantiatedCharacters[i].sprite = additionalCharacters[i].m_sprite;
                        // Positioned once here; Update keeps it in place afterwards.
                        SetCharacterPositionAsBackgroundPosition(characterTransform, backgroundTransform);
                    }
                    else
                    {
                        m_instantiatedCharacters.Add(null);
                    }
                }
            }

            // Marks the objects as built so the next Init can take the ReplaceImages path.
            m_imageObjectsInstantiated = true;
        }

        private void ReplaceImages()
        {
            // Without a valid payload nothing is replaced and the current sprites stay.
            if(isPayloadValid)
            {
                for(int i = 0; i < m_instantiatedBackgrounds.Count; i++)
                {
                    if(!String.IsNullOrEmpty(GetBackgroundImageUrl(i)))
                    {
                        // Same nested-image rule as in Init: index 1 is the first Image below the
                        // root.
                        Image[] images = m_instantiatedBackgrounds[i].GetComponentsInChildren<Image>(true);
                        if(images != null && images.Length > 1)
                        {
                            StartDownloadBackgroundImage(GetBackgroundImageUrl(i), images[1]);
                        }
                    }
                }
                for(int i = 0; i < m_instantiatedCharacters.Count; i++)
                {
                    // Only pages with a character URL are reloaded; the others keep their current
                    // image.
                    if(!String.IsNullOrEmpty(GetCharacterImageUrl(i)))
                    {
                        StartDownloadBackgroundImage(GetCharacterImageUrl(i), m_instantiatedCharacters[i]);
                    }
                }
            }
        }

        private void ClearImages()
        {
            ClearImages(ref m_instantiatedBackgrounds);
            ClearImages(ref m_instantiatedCharacters);
        }

        private void ClearImages(ref List<Image> images)
        {
            // Removes entries from the front and destroys each image's GameObject; null
            // placeholders are simply dropped, and the list ends up empty.
            while (images.Count > 0)
            {
                Image imageToDestroy = images[0];
                images.RemoveAt(0);
                if (imageToDestroy != null)
                {
                    Destroy(imageToDestroy.gameObject);
                }
            }
        }

        private GameObject SpawnCharacter()
        {
            // Instantiates the blank character prefab and appends its Image, which is null if the
            // prefab has none, so the new entry's index follows the page being built.
            GameObject characterObject = Instantiate(ResourceLoader.Load("Views/Button/Components/CharacterBlank")) as GameObject;
            m_instantiatedCharacters.Add(characterObject.GetComponent<Image>());
            RectTransform characterTransform = characterObject.transform as RectTransform;
            view.SetParentToCharacterLimiter(characterTransform);
            return characterObject;
        }

        private SoftMaskScript SpawnCharacterMask()
        {
            SoftMaskScript characterMask = (Instantiate(ResourceLoader.Load("Views/Button/Components/CharacterBlank")) as GameObject).GetComponent<SoftMaskScript>();
            characterMask.SetValues(view.characterMaskImage);
            m_instantiatedCharacters.Add(characterMask.GetComponent<Image>());
            RectTransform characterTransform = characterMask.transform as RectTransform;
            view.SetParentToCharacterLimiter(characterTransform);
            return characterMask;
        }

        private void Update()
        {
            if (m_instantiatedCharacters != null && m_instantiatedBackgrounds != null)
            {
                // Every frame, each character that has a matching background is moved onto it; the
                // loop stops at the background count and skips null placeholders.
                for (int i = 0; i < m_instantiatedBackgrounds.Count; i++)
                {
                    if (m_instantiatedCharacters.Count > i && m_instantiatedCharacters[i] != null)
                    {
                        RectTransform characterTransform = m_instantiatedCharacters[i].transform as RectTransform;
                        SetCharacterPositionAsBackgroundPosition(characterTransform, m_instantiatedBackgrounds[i].transform as RectTransform);
                    }
                }
            }
        }

        private void SetCharacterPositionAsBackgroundPosition(RectTransform characterTransform, RectTransform backgroundTransform)
        {
            // Adds the background's local position to its parent's, e.g. (100,0) plus (-50,20)
            // gives (50,20); the Vector2 becomes a Vector3 with z set to 0.
            characterTransform.localPosition = new Vector2(backgroundTransform.localPosition.x + backgroundTransform.parent.localPosition.x, backgroundTransform.localPosition.y + backgroundTransform.parent.localPosition.y);
        }
    }

    /// <summary>
    /// Base tile behaviour; Map, Farm and Zoo buttons use it unchanged, so all their values come
    /// from the serialized properties.
    /// </summary>
    public class StudentHomepageButtonBehaviour : MonoBehaviour
    {
        // Serialize fields
        [SerializeField]
        protected StudentHomepageItemPropetries m_propetries;
        [SerializeField]
        protected Image m_backgroundImage;
        [SerializeField]
        protected Image m_characterImage;

        // Constants
        protected const string LOCALIZATION_CONTEXT = "student_homepage";        
        /// <summary>
        /// Web-service endpoint used by NavigateActivityGroup to fetch the group's activities.
        /// </summary>
        private const string GET_ACTIVITYGROUP_INFO = "activitygroup_getactivityinfo";

        // Popup
        protected CategoryPopUp m_activityGroupPopup;

        // Virtual properties
        public virtual List<Sprite> backgroundSprites   { get { return m_propetries.m_backgroundSprites;   } }
        public virtual List<Sprite> characterSprites    { get { return m_propetries.m_characterSprites;    } }
        public virtual List<Sprite> additionalBackgrounds { get { return m_propetries.m_additionalBackdrounds; } }
        public virtual List<CharacterSpriteWithOffset> additionalCharacters { get { return m_propetries.m_additionalCharacters; } }
        public virtual bool         isTapAnimated       { get { return m_propetries.m_animateTap;          } }
        public virtual int          carouselDotNumber   { get { return m_propetries.m_carouselDotNumber;   } }
        /// <summary>
        /// Reads the configured dot count directly rather than carouselDotNumber, so a
        /// payload-driven page count in a subclass does not change whether arrows are enabled.
        /// </summary>
        public virtual bool         enabledArrows       { get { return m_propetries.m_carouselDotNumber > 1; } }
        public virtual string       ticketText          { get { return m_propetries.m_ticketText;          } }
        public virtual string       audioID             { get { return m_propetries.m_audioID;             } }
        public virtual string       analyticsId         { get { return m_propetries.m_analyticsId;         } }
        public virtual string       navigationId        { get { return m_propetries.m_navigationId;        } }
        public virtual string       groupActivityName   { get { return m_propetries.m_groupActivityName;   } }
        public virtual string       navPendingId        { get { return m_propetries.m_navPendingId;        } }
        public virtual string       jsonParams          { get { return m_propetries.m_jsonParams;          } }
        public virtual string       gateNavigationURL   { get { return m_propetries.m_gateNavigationURL;   } }
        public virtual AnalyticsEventTypeEnum eventType { get { return m_propetries.m_eventType;           } }
        public virtual LinkType     linkType            { get { return m_propetries.m_linkType;            } }
        public StudentHomepageInfoPayload payload
        {
            get
            {
                // Every button reads the same static homepage payload; it may be null, which each
                // isPayloadValid override checks first.
                return StudentHomepageControl.homepagePayload;
            }
        }
        public virtual bool isPayloadValid
        {
            get
            {
                // False here, so base-class buttons ignore the payload and use only configured
                // values.
                return false;
            }
        }        
        /// <summary>
        /// Set from outside; carousel subclasses cast it to StudentHomepageScrollableButtonView to
        /// read the current page.
        /// </summary>
        public StudentHomepageButtonView view
        {
            get;
            set;
        }

        // Virtual methods
        public virtual void Init(MarketLocation location) {}

        public virtual void ChangeSprites(KeyValuePair<string, string> spriteNames) {}

        /// <summary>
        /// A tap navigates, while a tap-and-hold only plays the rollover audio.
        /// </summary>
        public virtual void OnClickHandler()
        {
            Debug.Log("StudentHomepageButtonBehaviour.OnClickHandler()");
            ProcessNavigation();
        }

        public void TapAndHoldHandler()
        {
            PlayAudio();
        }

        protected virtual void ProcessNavigation()
        {            
            // Logs the click before any navigation, using the analytics id from the properties
            // rather than the virtual analyticsId; with an empty navigationId nothing happens
            // after this log.
            AnalyticsReceiver.instance.LogClickEvent(m_propetries.m_analyticsId, null, null);
            if (!string.IsNullOrEmpty(navigationId))
            {
                switch (linkType)
                {
                    // NATIVE and UNITY links are handled identically, as a scene-load request for
                    // navigationId.
                    case LinkType.NATIVE:
                        Navigate(navigationId);
                        break;
                    case LinkType.UNITY:
                        Navigate(navigationId);
                        break;
                    case LinkType.ACTIVITY_GROUP:
                        NavigateActivityGroup(navigationId);
                        break;
                    default:
                        Debug.LogError("Link type is wrong!");
                        break;
                }
            }
        }   

        private void Navigate(string navigationID)
        {
            Transmitter.instance.Send(new LoadSceneSC(navigationID));
        }

        private void NavigateActivityGroup(string navigationID)
        {
            // The popup is created once under the homepage instance and then reused; its local z
            // is reset to 0.
            if (!m_activityGroupPopup)
            {
                m_activityGroupPopup = CategoryPopUp.Create(StudentHomepageControl.homepageInstance.transform);
                Vector3 pos =
                    m_activityGroupPopup.transform.localPosition;
                pos.z = 0;
                m_activityGroupPopup.transform.localPosition = pos;
            }
                        
            // Sends jsonParams as the "arguments" value, e.g. "[42]"; the response arrives in this
            // class's OnGroupInfoRequestComplete.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(
                GET_ACTIVITYGROUP_INFO, new Dictionary<string, string> { { "arguments", jsonParams }, },
                OnGroupInfoRequestComplete, null);
        }

        public void OnGroupInfoRequestComplete(
            CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> jsonPayload)
        {
			Debug.Log("OnGroupInfoRequestComplete ==> " + jsonPayload);
            CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> resonse = jsonPayload;

            // Needs the popup created in NavigateActivityGroup; groupActivityName, read when the
            // response arrives, becomes the header.
            StartCoroutine(m_activityGroupPopup.Initialize(resonse.m_payload, groupActivityName));
        }            

        private void PlayAudio()
        {
            if (!string.IsNullOrEmpty(audioID))
            {
                // Plays audioID as a localized key in the rollover audio group; an empty id plays
                // nothing.
                SoundConfigParamObject param = new SoundConfigParamObject { m_isLocalized = true, m_localizedKey = audioID, m_localizationContext = "StudentHomepage", m_groupType = AudioGroupType.ROLLOVER_AUDIO };
                UnityAudioPlayerLocalized.instance.PlaySound(param);
            }
		}

        protected void StartDownloadBackgroundImage(string iconUrl, Image targetImage)
        {
            // The coroutine runs on PersistentScenesContainer, so it is not tied to this button's
            // GameObject; with no container instance nothing is downloaded and the image keeps its
            // sprite.
            if (PersistentScenesContainer.instance != null)
            {
                PersistentScenesContainer.instance.StartCoroutine(DownloadBackgroundImage(iconUrl, targetImage));
            }
        }

        protected IEnumerator DownloadBackgroundImage(string iconUrl, Image targetImage)
        {
            if (string.IsNullOrEmpty(iconUrl))
            {
                // An empty URL clears the target sprite instead of downloading.
                targetImage.sprite = null;
                yield break;
            }
			// Image paths may start with "artwork/" or a leading slash
			if (iconUrl.StartsWith("artwork")) 
			{
                // Drops the eight-character "artwork/" prefix, e.g. "artwork/icons/a.png" becomes
                // "icons/a.png".
                iconUrl = iconUrl.Substring(8);
            }else if (iconUrl.StartsWith("/"))
			{
                // The leading slash is removed because Path.Combine returns a rooted second path
                // on its own, which would discard the domain.
                iconUrl = iconUrl.Substring(1);
            }
			string webPath = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url")+"/";
            // A path that is empty after trimming, such as "/", or a null target skips the
            // download and leaves the image as it was.
            if (!string.IsNullOrEmpty(iconUrl) && targetImage != null)
            {
                // The domain already ends with "/", so Combine joins the two parts without adding
                // another separator.
                string url = Path.Combine(webPath, iconUrl);
                if (PersistentScenesContainer.instance != null)
                {
                    PersistentScenesContainer.instance.StartCoroutine(DownloadImageCoroutine(url, targetImage));
                }
            }
        }

        private IEnumerator DownloadImageCoroutine(string url, Image targetImage)
        {
            WWW www = new WWW(url);
            // Waits for the download to finish, then one more frame before reading the result.
            yield return www;
            yield return null;

            // On failure the error is logged and the image is left unchanged.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                www.Dispose();
                yield break;
            }
			
            if (www.textureNonReadable != null)
            {
				Texture2D previewImage = www.textureNonReadable;
                if (previewImage != null && targetImage != null)
                {
                    targetImage.sprite = null;
                    // Builds a sprite over the whole texture with a centred pivot and 1 pixel per
                    // unit, and resets the tint to white so the picture shows unaltered.
                    targetImage.sprite = Sprite.Create(previewImage, new Rect(0.0f, 0.0f, previewImage.width, previewImage.height), new Vector2(0.5f, 0.5f), 1f);
                    targetImage.color = Color.white;
                }
            }

            www.Dispose();
        }
    }
}
