/*
 * Scene controller that sets up a dot-to-dot session. Each setup path first runs a model command,
 * then a document command, through the Facade. The payload, streaming-asset and given-texture
 * paths then scale the board for the device, and every path sends ArtActivityStartingSC. An
 * end-of-activity output command is handed to the activity controller.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots
{
    public class
        DotToDotSceneController : DrawingSceneController
    {
        [HideInInspector] public bool createTestMVCInstance;
        [HideInInspector] private bool emulateSmartphone;

        [SerializeField] private Image m_endDialogBlocker;
        [SerializeField] private GameObject m_modalAndTicketMachine;

        protected DotToDotActivityController m_bridge;
        
        /// <summary>
        /// Looks up the activity controller on first use and caches it.
        /// </summary>
        public DotToDotActivityController bridge
        {
            get
            {
                if (m_bridge == null)
    
                {
                    m_bridge = DotToDotActivityController.Find();
                }
    
                return m_bridge;
            }
        }
        
        private void Awake()
        {
            Init();
        }
        
        public override void Init()
        {
            base.Init();
        }

        private void Start()
        {
            // The test model and document are built only when this flag is set.
            if (createTestMVCInstance)
            {
                CreateTestModelAndDocument();
            }
        }

        public void SetModalAndTickectMachineAsLast()
        {
            // Moving it to the last sibling makes Unity UI draw it above its siblings.
            m_modalAndTicketMachine.transform.SetAsLastSibling();
        }

        public void SetEndDialogBlocker(bool active)
        {
            // An unassigned blocker only logs an error; nothing is toggled.
            if (m_endDialogBlocker != null)
            {
                m_endDialogBlocker.gameObject.SetActive(active);
            }
            else
            {
                Debug.LogError("endDialogBlocker was not found");
            }
        }

        public void CreateModelAndDocumentUsingJSON(StartDotsActivityPayload<DotsLevel> dotsPayload)
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotLoadDocumentFromPayloadIC(dotsPayload));

            BoardScale();

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void CreateModelAndDocumentUsingStreamingAssets()
        {
            Facade.instance.Run(new LoadModelIC(DocumentFolderType.STREAMING_ASSETS, "dottodotmodel",
                typeof (DotToDotModel)));
            Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1",
                typeof (DotToDotDocument)));

            BoardScale();

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void CreateModelAndDocumentUsingResources(StartDotsActivityPayload<DotsLevel> dotsPayload,
            Texture2D mainTexture)
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotLoadDocumentFromPayloadIC(dotsPayload, mainTexture));

            BoardScale();

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void CreateTestModelAndDocument()
        {
            Facade.instance.Run(new DotToDotCreateNewModelIC());
            Facade.instance.Run(new DotToDotCreateNewDocumentIC());

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        private void BoardScale()
        {
            // Phones, or smartphone emulation, get phone scaling and tablets get tablet scaling.
            // Any other device type is left unscaled.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE || emulateSmartphone)
            {
                Facade.instance.Run(new ScaleBoardForPhonesIC());
            }
            else if (QualityManager.GetDeviceType() == HandheldType.TABLET)
            {
                Facade.instance.Run(new ScaleBoardForTabletsIC());
            }
        }
  

        public override float HandleOC(EndActivityOC command)
        {
            // Forwards the end of the activity to the controller and reports zero.
            bridge.HandleEndActivity();
            return 0.0f;
        }
    }
}
