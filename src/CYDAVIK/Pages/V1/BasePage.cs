/*
 * Base page component that wires up buttons and stops animations. On the first Awake of any page,
 * it scans every loaded assembly for classes marked with ButtonHandlerClassAttribute and caches a
 * map from group name to handler type. AddHandlerToAndRegisterButtons then matches child objects
 * by name against that map and attaches the mapped ButtonHandler and a PointerEventHandler to each
 * button below them. HighlightButtonsFromLeftToRight plays through the registered handlers in
 * screen order, and OnDisable stops every tracked GAF movie clip.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GAF.Core;
using CYDAVIK.DalneTia.Webview;
using UnityEngine.UI;

namespace CYDAVIK.Pages.V1
{
    public class BasePage : MonoBehaviour
    {
        protected const string CONTENT_URL = "http://content.example";

        /// <summary>
        /// Will be enabled when page is finished and ready to be turned on
        /// </summary>
        protected bool available;

        /// <summary>
        /// Subclasses add clips here so DisableAudioAndAnimation can stop them when the page is
        /// disabled.
        /// </summary>
        protected List<GAFMovieClip> m_animations = new List<GAFMovieClip>();
        protected List<GameObject> buttons = new List<GameObject>();

        /// <summary>
        /// Static, so the assembly scan runs once per app domain and all pages share it. Button
        /// registration relies on it, so it only works after a BasePage Awake has run.
        /// </summary>
        static protected Dictionary<string , Type> buttonHandlerMap;

        protected virtual void Awake()
        {
            if (buttonHandlerMap == null)
            {
                //Initialize the dictionary of button handler
                buttonHandlerMap = new Dictionary<string, Type>();
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (var assembly in assemblies)
                {
                    foreach (Type type in assembly.GetTypes())
                    {
                        // Passing true makes subclasses of a marked class also match, using the
                        // inherited attribute's group name.
                        var attributes = type.GetCustomAttributes(typeof(ButtonHandlerClassAttribute), true);
                        if (attributes != null && attributes.Length > 0)
                        {
                            try
                            {
                                var attr = attributes[0] as ButtonHandlerClassAttribute;
                                // On a duplicate group name, the first type found stays and later
                                // ones are only reported. Which type comes first depends on
                                // assembly and type enumeration order.
                                if (buttonHandlerMap.ContainsKey(attr.buttonGroupName))
                                {
                                    Debug.LogErrorFormat(
                                        "The key '{0}' already exists. Please set a different ButtonHandlerClassAttribute to the class '{1}'.",
                                        attr.buttonGroupName, type);
                                }
                                else
                                {
                                    buttonHandlerMap.Add(attr.buttonGroupName, type);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogException(ex);
                            }
                        }
                    }
                }
            }
        }

        protected virtual void Start()
        {
            // Clears the "lastactivityarea" cookie in the shared webview each time a page starts.
            // UnityWebviewController.instance must already exist at that point.
            UnityWebviewController.instance.m_Webview.CleanCookie("lastactivityarea");
        }

        protected virtual void OnDisable()
        {
            DisableAudioAndAnimation();
        }

        protected virtual void DisableAudioAndAnimation()
        {
            foreach (GAFMovieClip movie in m_animations)
            {
                //only do this in OnDisable 
                if(movie != null)
                    movie.stop();
            }

        }

        protected void AddHandlerToAndRegisterButtons(string subFolderName = null)
        {
            var buttonsGroup = gameObject;

            if (subFolderName != null)
            {
                // Transform.FindChild only looks at direct children by name. A missing child logs
                // the child count and registers nothing.
                var trans = transform.FindChild(subFolderName);

                if (trans == null)
                {
                    Debug.LogError("Cannot find Object subFolderName =  " + subFolderName + ". Child count for " + transform.name + " is " + transform.childCount + ".");
                    return;
                }

                buttonsGroup = trans.gameObject;
            }

            // A null subFolderName registers buttons under this page's own object.
            AddHandlerToAndRegisterButtons(buttonsGroup);
        }

        /// <summary>
        /// Add Component that handles click event and animation for buttons
        /// </summary>
        protected void AddHandlerToAndRegisterButtons(GameObject buttonsGroup)
        {

            if (buttonsGroup == null)
            {
                Debug.LogWarning("buttonsGroup is null");
                return;
            }


            // Expected layout is a group object, then sub-groups named after a
            // ButtonHandlerClassAttribute, then the buttons. Sub-groups with unmapped names are
            // skipped without a message, and only direct children of a matched sub-group become
            // buttons.
            foreach (Transform colliderSubGroup in buttonsGroup.transform)
            {
                Type value = null;

                if (buttonHandlerMap.TryGetValue(colliderSubGroup.gameObject.name, out value))
                {
                    foreach (Transform child in colliderSubGroup.transform)
                    {
                        // A button is added to the list even when it already had a handler, so
                        // registering twice lists it twice.
                        buttons.Add(child.gameObject);
                        AddButtonHandler(child.gameObject, value);
                        AddPointerEventHandler(child.gameObject);
                    }
                }
            }

        }

		private void AddButtonHandler(GameObject child, Type buttonHandlerType)
		{
			//check to see if button handler already exist
			//this just in case we double register a button..
			var buttonHandler =  child.gameObject.GetComponent<ButtonHandler>();
			// An existing ButtonHandler of any type is kept as is. Initialize runs only on
			// handlers created here.
			if(buttonHandler == null)
			{
				if(buttonHandlerType != null)
				{
				buttonHandler = child.gameObject.AddComponent(buttonHandlerType) as ButtonHandler;
				buttonHandler.Initialize();
				}else
				{
					Debug.LogError("handler type not found colliderSubGroup = " + child.transform.parent);
				}
			}
		}
		
		
		protected virtual void AddPointerEventHandler(GameObject child)
        {
            //attach pointer event handler as well
            var pointerEventHandler = child.GetComponent<PointerEventHandler>();
            if (pointerEventHandler == null)
            {
                pointerEventHandler = child.AddComponent<PointerEventHandler>();
            }

            // This is set before SetupPointerEventHandler runs, so subclass overrides can change
            // it.
            pointerEventHandler.useTapRate = true;

            //Allow subclass to customize pointerEventHandler
            SetupPointerEventHandler(child, pointerEventHandler);

        }

        protected virtual void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
        }
		
		
		public void SetAlphaToObjects(List<GameObject> objects)
        {
            foreach (GameObject gameObj in objects)
            {
                var image = gameObj.GetComponent<Image>();
                if (image != null)
                {
                    // Color is a struct, so it is changed as a copy and assigned back. Only alpha
                    // goes to 0, and objects without an Image are skipped.
                    Color newColor = image.color;
                    newColor.a = 0;
                    image.color = newColor;
                }
            }
        }

        /// <summary>
        /// Gets only the first button handler that has a different gameObject name
        /// </summary>
        /// <returns></returns>
        protected List<ButtonHandler> GetFirstInstanceOfEachUniqueButtonName()
        {

            Dictionary<string, ButtonHandler> buttonNames = new Dictionary<string, ButtonHandler>();
            // GetComponentsInChildren includes this object and returns hierarchy order. For each
            // name, the handler found first is kept.
            ButtonHandler[] buttonHandlers = this.GetComponentsInChildren<ButtonHandler>();
            foreach (ButtonHandler handler in buttonHandlers)
            {
                if (!buttonNames.ContainsKey(handler.name))
                    buttonNames.Add(handler.name, handler);

            }


            List<ButtonHandler> buttons = new List<ButtonHandler>(buttonNames.Values);

            return buttons;
        }

        /// <summary>
        /// Gets all the button handlers that has the same gameobject name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected List<ButtonHandler> GetAllButtonsWithName(string name)
        {
            List<ButtonHandler> buttons = new List<ButtonHandler>();
            ButtonHandler[] buttonHandlers = this.GetComponentsInChildren<ButtonHandler>();
            foreach (ButtonHandler handler in buttonHandlers)
            {
                // Matches the GameObject name exactly, with case.
                if (handler.name.Equals(name))
                {
                    buttons.Add(handler);
                }

            }
            return buttons;
        }

		protected IEnumerator HighlightButtonsFromLeftToRight(bool disableTouchUntilComplete = true)
        {
            //get a list of all the unique button names from left to right
            List<ButtonHandler> uniqueButtonHandlers = GetFirstInstanceOfEachUniqueButtonName();
            // Sorts by world x ascending. For example, names A at x=2, B at x=-1 and another A at
            // x=5 give one entry each for A and B, ordered B then A.
            uniqueButtonHandlers.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));

            for (int i = 0; i < uniqueButtonHandlers.Count; ++i)
            {
                //get list of all the buttonHandlers with the same name
                List<ButtonHandler> allButtonsWithGivenName = GetAllButtonsWithName(uniqueButtonHandlers[i].name);

                //tween them all in

                foreach (ButtonHandler handler in allButtonsWithGivenName)
                {
                    // Each same-named handler's effect is yielded in turn, so in the example, B is
                    // brought in, then after one second its effect is reversed, then both A
                    // buttons follow. The two ChangeEffectAlpha calls differ only in their boolean
                    // flags.
                    yield return handler.ChangeEffectAlpha(handler.gameObject, 1, true, false);
                }

                yield return new WaitForSeconds(1);

                foreach (ButtonHandler handler in allButtonsWithGivenName)
                {
                    yield return handler.ChangeEffectAlpha(handler.gameObject, 1, false, true);
                }

            }

            yield return null;
        }

        protected virtual void OnBackActionEvent() { }

    }
}
