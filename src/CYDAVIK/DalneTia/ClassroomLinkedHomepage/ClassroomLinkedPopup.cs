/*
 * Shows a hidden popup that, on confirm, sends a message to load the subscription page and, on
 * close, just hides itself. Initialize hides the object and registers buttons under each named
 * parent, and Enable makes it visible later. On iPhone, confirm first goes through the age gate.
 */
namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage
{
    using UnityEngine;
    using CYDAVIK.Core.V1;
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.DalneTia.Popups;
    using CYDAVIK.Pages.V1;
    using System.Collections.Generic;

    public class ClassroomLinkedPopup : BasePage 
    {
        private const string CONFIRM_BUTTON = "ConfirmButton";
        private const string CLOSE_BUTTON = "CloseButton";
        public ClassroomLinkedPopup()
        {
        }
        
        public void Initialize (List<string> buttonParents)
        {
            // Hidden first, so the popup stays invisible until Enable is called.
            gameObject.SetActive (false);
            for (int i = 0; i < buttonParents.Count; i++) {
                string _buttonParent = buttonParents [i];
                AddHandlerToAndRegisterButtons (_buttonParent);
            }
        }
        
        public void Enable ()
        {
            gameObject.SetActive (true);
        }
        
        protected override void SetupPointerEventHandler (GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Matching is by exact GameObject name; children with other names get no tap action.
            string _name = child.name;
            switch (_name) {
                case CONFIRM_BUTTON:
                    pointerEventHandler.OnTapAction = OnConfirmButtonTap;
                    break;

                case CLOSE_BUTTON:
                    pointerEventHandler.OnTapAction = OnCloseButtonTap;
                    break;
            }
        }
        
        void OnConfirmButtonTap ()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                // The scene load runs only inside this callback, so it depends on the age gate
                // invoking it.
                WindowsManager.instance.OpenAgeGate (() => {
                    OnEnabledAfterValidation();
                });
            } else {
                OnEnabledAfterValidation ();
            }
        }
        
        void OnEnabledAfterValidation ()
        {
            Transmitter.instance.Send (new LoadSceneSC ("SubscriptionPage", null, false));
        }
        
        void OnCloseButtonTap ()
        {
            // Only hides; handlers stay registered, so Enable can show it again without
            // re-initializing.
            gameObject.SetActive (false);
        }
    }
}
