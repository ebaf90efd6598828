/*
 * Sets up the painting-pages scene and reacts to document loading. A load creates the model, then
 * loads the payload document, then announces that the activity is starting. When the load's output
 * command arrives, the board is scaled, with text layers created and relocated around it when text
 * input is needed, and then the art toolbox is created. Ending the activity is handed to the
 * activity controller reached through the bridge property.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Audio;
using UnityEngine;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Art.V1.UI;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class PaintingPagesSceneController : SceneController, IListener, IMonoListener<PaintLoadDocumentFromPayloadOC>
    {
        [SerializeField]
        protected RectTransform m_textImageHolderTransform;

        [SerializeField]
        private bool m_textInputNeeded;

        [SerializeField]
        private Image m_endDialogBlocker;

        private bool m_createModelAndDocumentFromCode;

        private AudioPlayerController m_audioPlayerController;

        private string soundNowPlayingID;

        PaintingPagesActivityController m_bridge;

        public PaintingPagesActivityController bridge
        {
            get 
            { 
                // If Find gives nothing, the field stays null and the lookup is repeated on the
                // next access.
                if (m_bridge == null)
                {
                    m_bridge = PaintingPagesActivityController.Find();
                }

                return m_bridge; 
            }
        }

		private void Awake() 
        {   
            if (!m_textInputNeeded)
            {      
                CYDAVIK.Art.V1.UI.TextInput.Find().gameObject.SetActive(false);
            }

            // Falls back to the first child of the text input object as the holder for text
            // images.
            if(m_textImageHolderTransform == null  && m_textInputNeeded)
            {
                m_textImageHolderTransform = CYDAVIK.Art.V1.UI.TextInput.Find().gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            }

            Init();
        }

        public override void Init() 
        {
            base.Init();
        }

        private void Start() 
        {
        }

        public void SetEndDialogBlocker(bool active)
        {
            if (m_endDialogBlocker != null)
            {
                m_endDialogBlocker.gameObject.SetActive(active);
            }
            else
            {
                Debug.LogError("endDialogBlocker was not found");
            }
        }
        
        /// <summary>
        /// Sets the flag that is later passed to CreateAndInitArtToolboxIC; m_textInputNeeded is
        /// not changed.
        /// </summary>
        public void SetTextInputActive(bool state)
        {
            m_createModelAndDocumentFromCode = state;
        }

        public void CreateModelAndDocumentUsingJSON(StartPaintingActivityPayload paintPayload, AssetBundle assetBundle)
        {
            // Runs first, so a new PaintingPagesModel exists before the payload document is
            // loaded.
            Facade.instance.Run(new PaintingPagesCreateNewModelIC());

            Facade.instance.Run(new PaintLoadDocumentFromPayloadIC(assetBundle, paintPayload));

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public virtual float HandleOC(PaintLoadDocumentFromPayloadOC command)
        {
            if (m_textInputNeeded)
            {
                // Text layers are created before the board is scaled and relocated after it.
                Facade.instance.Run(new CreateAndInitTextLayersIC(true, m_textImageHolderTransform));
                Facade.instance.Run(new ScaleBoardIC());
                Facade.instance.Run(new RelocateTextLayersIC());
            }
            else
            {
                Facade.instance.Run(new ScaleBoardIC());
            }

			Facade.instance.Run(new CreateAndInitArtToolboxIC(m_createModelAndDocumentFromCode));

            return 0f;
        }

        public override float HandleOC(EndActivityOC command)
        {
            bridge.HandleEndActivity();
            return 0f;
        }
    }
}
