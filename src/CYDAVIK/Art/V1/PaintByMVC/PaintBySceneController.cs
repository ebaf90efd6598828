/*
 * Scene-side controller for the paint-by activity: it creates the model and loads the payload into
 * a document through the facade, passes the end of the activity to the activity controller,
 * reloads the scene on play-again, and manages per-colour sounds. Selecting a palette preloads one
 * one-shot sound per palette colour, keyed by that colour, and playing a colour stops the last one
 * first. The end dialog toggles the end-dialog blocker image through SetEndDialogBlocker.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintBySceneController : DrawingSceneController, IMonoListener<SelectPaletteOC>, IMonoListener<PaintByPlayColorAudioOC>, ISynapseListener<PlayAgainSC>
    {
        [SerializeField]
        private Image m_endDialogBlocker;

        protected StartPaintByActivityPayload<PaintByLevel> m_paintByPayload;

        protected string soundNowPlayingID;
        protected AudioPlayerController m_audioPlayerController;
        protected Dictionary<Color, SoundConfigParamObject> m_sounds;
        protected Color m_lastPlayedSoundColor;
        protected PaintByActivityController m_bridge;

        /// <summary>
        /// Resolved lazily and cached; if no activity controller exists, Find logs an error, this
        /// stays null, and the lookup is retried on the next access.
        /// </summary>
        public PaintByActivityController bridge
        {
            get
            {
                if (m_bridge == null)
                {
                    m_bridge = PaintByActivityController.Find();
                }
                return m_bridge;
            }
        }

        private void Awake()
        {
            Init();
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

        public void CreateModelAndDocumentUsingJSON(StartPaintByActivityPayload<PaintByLevel> paintByPayload, int difficulty)
        {
            m_paintByPayload = paintByPayload;

            // The new model is created before the document is loaded into it, and the starting
            // signal is sent only after both.
            Facade.instance.Run(new PaintByCreateNewModelIC());

            Facade.instance.Run(new PaintByLoadDocumentFromPayloadIC(paintByPayload, difficulty));

            Transmitter.instance.Send(new ArtActivityStartingSC());
        }

        public void HandleSC(PlayAgainSC command)
        {
            var activityStartParameters = new Dictionary<string, string>();

            // Without payload info the cid parameter is omitted, but the scene is still reloaded.
            if (m_paintByPayload != null && m_paintByPayload.m_engineInfo != null && m_paintByPayload.m_engineInfo != null)
            {
                activityStartParameters.Add("cid", m_paintByPayload.m_engineInfo.m_activityInfo.m_ID.ToString());
            }
            else
            {
                Debug.LogError("Error when generating LoadSceneSC, activity start payload is null!");
            }

            // Reloads the PaintByMain scene with the cid and marks the request not to stack.
            LoadSceneSC loadSceneRequest = new LoadSceneSC("PaintByMain", activityStartParameters, false);
            loadSceneRequest.m_doNotStack = true;

            Transmitter.instance.Send(loadSceneRequest);
        }

        public override float HandleOC(EndActivityOC command)
        {
            bridge.HandleEndActivity();

            return 0;
        }

        // Sound part
        public float HandleOC(SelectPaletteOC command)
        {
            // Reuses the dictionary across palettes by clearing it.
            if (m_sounds != null)
            {
                m_sounds.Clear();
            }
            else
            {
                m_sounds = new Dictionary<Color, SoundConfigParamObject>();
            }

            foreach (var obj in command.palette.children.Values)
            {
                var info = obj as ColorInfo;

                string soundPath = info.audioPath;

                var sound = new SoundConfigParamObject();
                sound.m_pathToClip = ActivityControllerBase.contentUrl + soundPath;
                sound.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
                sound.m_uniqueId = ActivityControllerBase.BuildAudioUniqueId(soundPath);
                sound.m_tag = "activitycontrolleraudio";
                sound.m_playOneShot = true;

                UnityAudioPlayerController.instance.PreloadSound(sound);

                // Keyed by colour, so two palette entries with the same colour make Add throw.
                m_sounds.Add(info.color, sound);
            }

            return 0;
        }

        public float HandleOC(PaintByPlayColorAudioOC command)
        {
            // Stops the previous colour's sound before playing the new one; once an old sound was
            // stopped, the tracked colour moves to the new one even if that colour has no sound.
            if (m_sounds != null && m_sounds.ContainsKey(m_lastPlayedSoundColor))
            {
                UnityAudioPlayerController.instance.StopSound(m_sounds[m_lastPlayedSoundColor]);

                m_lastPlayedSoundColor = command.color;
            }

            if (m_sounds != null && m_sounds.ContainsKey(command.color))
            {
                UnityAudioPlayerController.instance.PlaySound(m_sounds[command.color]);

                m_lastPlayedSoundColor = command.color;
            }
          
            return 0;
        }
    }
}
