/*
 * Builds a lookup from each AudioGroupType value to the AudioMixerGroup of the same name, ignoring
 * case, in a mixer loaded from Resources. It then sets and reads per-group volume through exposed
 * mixer parameters named after the lowercased type plus "Volume". The controller stores itself as
 * the static instance in Awake, so callers must wait until Awake has run. A serializable config
 * object carries per-sound playback settings, callbacks and either a clip path or a clip. It is
 * JSON-mapped, can be copied field by field and compares equal by unique id plus clip path.
 */
using System;
using Ionic.Zip;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Audio;

namespace CYDAVIK.UnityAudio.V1 {
    public class Sound2dChannelController : MonoBehaviour {
        #region MonoBehaviour
        #region Public
        public const string AUDIO_MIXER_NAME = "AudioMixer";
        #endregion
        #region Private
        private System.Collections.Generic.Dictionary<AudioGroupType, AudioMixerGroup> m_groupDict = null;
        #endregion
        #endregion
        #region Instance
        #region Private
        /// <summary>
        /// Backing field for instance; each Awake overwrites it, so with several controllers in a
        /// scene the last one to wake is the one returned.
        /// </summary>
        private static Sound2dChannelController m_instance;
        #endregion
        public static Sound2dChannelController instance { get { return m_instance; } private set { m_instance = value; } }
        #endregion
        #region Initialize
        #region Private
        /// <summary>
        /// Must run before any lookup or volume call, since m_groupDict is created here and stays
        /// null until then.
        /// </summary>
        private void Awake() {
            m_instance = this;
            m_groupDict = new System.Collections.Generic.Dictionary<AudioGroupType, AudioMixerGroup>();
            AudioGroupType[] typeList = (AudioGroupType[])Enum.GetValues(typeof(AudioGroupType));

            AudioMixer mixer = (AudioMixer)Resources.Load(AUDIO_MIXER_NAME, typeof(AudioMixer));
            // When the mixer is missing the dictionary stays empty, so the count check below also
            // logs (unless the enum has no values), and later volume calls throw on the indexer.
            if (mixer == null) {
                Debug.LogError(string.Format("{0} was not found. Audio will not work.", AUDIO_MIXER_NAME));
            } else {
                AudioMixerGroup[] groupList = mixer.FindMatchingGroups(string.Empty);
                // For every enum value, the first group whose lowercased name matches is taken and
                // the inner loop breaks. Extra groups with the same name are ignored, so Add never
                // sees a duplicate key.
                for (int i = 0; i < typeList.Length; i++) {
                    string groupName = typeList[i].ToString().ToLower();
                    for (int j = 0; j < groupList.Length; j++) {
                        if (groupList[j].name.ToLower().Equals(groupName)) {
                            m_groupDict.Add(typeList[i], groupList[j]);
                            break;
                        }
                    }
                }
            }
            // A count mismatch means at least one type has no group; the missing types make
            // GetAudioMixerGroup log and return null.
            if (typeList.Length != m_groupDict.Count) {
                Debug.LogError("All groups defined in AudioGroupType must have a matchng AudioMixerGroup. This will impair Audio functionality.");
            }
        }
        #endregion
        #endregion
        #region Group Access
        #region Public
        /// <summary>
        /// Unlike the volume methods, this lookup does not throw for an unmapped type. It logs an
        /// error and gives null, which callers must handle.
        /// </summary>
        public AudioMixerGroup GetAudioMixerGroup(AudioGroupType type) {
            AudioMixerGroup group;
            if (m_groupDict.TryGetValue(type, out group)) {
                return group;
            }
            Debug.LogError("You requested an audio group that was not defined in Sound2dChannelController.");
            return null;
        }
        #endregion
        #endregion
        #region Volume
        #region Public
        public void ChangeAudioGroupVolume(AudioGroupType type, float volume) {
            // Linear volume is clamped to 0..1 and mapped onto -80..20 dB: 0 gives -80, 0.5 gives
            // -30 and 1 gives 20.
            float newVolume = Mathf.Abs(Mathf.Clamp01(volume));
            float volumeDb = -80.0f + (newVolume * 100.0f);
            ChangeAudioGroupVolumeDb(type, volumeDb);
        }

        public void ChangeAudioGroupVolumeDb(AudioGroupType type, float volume) {
            // Same -80..20 dB range that the linear mapping above produces, so both entry points
            // end up inside it.
            volume = Mathf.Clamp(volume, -80.0f, 20.0f);
            // The indexer throws KeyNotFoundException for a type with no mapped group. The named
            // parameter must be exposed on the group's mixer for SetFloat to take effect.
            m_groupDict[type].audioMixer.SetFloat(GetTypeVolumeString(type), volume);
        }

        /// <summary>
        /// Returns the mixer value in decibels, not the 0..1 scale ChangeAudioGroupVolume accepts,
        /// so a reading of -30 corresponds to a linear 0.5.
        /// </summary>
        public float GetAudioGroupVolume(AudioGroupType type) {
            float vol;
            // The bool from GetFloat is not checked; if the parameter does not exist, vol keeps
            // its default of 0.
            m_groupDict[type].audioMixer.GetFloat(GetTypeVolumeString(type), out vol);
            return vol;
        }
        #endregion
        #region Private
        private string GetTypeVolumeString(AudioGroupType type) {
            // Exposed parameter name, for example MASTER becomes "masterVolume"; mixer parameters
            // must be named this way to be reached.
            return type.ToString().ToLower() + "Volume";
        }
        #endregion
        #endregion



    }



    /// <summary>
    /// JSON keys are set explicitly on the settings that can be deserialized; the fields after them
    /// carry no JsonProperty attribute.
    /// </summary>
    [Serializable]
    public class SoundConfigParamObject {
        #region Inspector
        [JsonProperty("is_streamed")]
        public bool m_isStreamed = false;

        [JsonProperty("is_looped")]
        public bool m_isLooped = false;

        [JsonProperty("destroy_after_playing")]
        public bool m_destroyAfterPlaying = false;

        [JsonProperty("is_keep_alive")]
        public bool m_isKeepAlive = false;

        [JsonProperty("is_played_through_scene_load")]
        public bool m_isPlayedThroughSceneLoad = false;

        [JsonProperty("is_play_on_awake")]
        public bool m_isPlayOnAwake = true;

        [JsonProperty("is_play_on_load")]
        public bool m_isPlayOnLoad = false;

        /// <summary>
        /// Internal but still JSON-mapped, so it travels with serialized configs and is carried
        /// over by Copy.
        /// </summary>
        [JsonProperty("stopped_during_download")]
        internal bool m_stoppedDuringDownload = false;

        [JsonProperty("group_type")]
        public AudioGroupType m_groupType = AudioGroupType.MASTER;

        [JsonProperty("volume")]
        public float m_volume = 1.0f;

        [JsonProperty("pitch")]
        public float m_pitch = 1.0f;

        [JsonProperty("delay")]
        public float m_delay = 0f;

        [JsonProperty("unique_id")]
        public string m_uniqueId = null;

        [JsonProperty("localized_key")]
        public string m_localizedKey = null;

        [JsonProperty("is_localized")]
        public bool m_isLocalized = false;

        [JsonProperty("localization_context")]
        public string m_localizationContext = null;
        #endregion

        #region Non-Inspector
        public string m_pathToClip = null;
        public string m_tag = null;
        public bool m_playOneShot = false;
        /// <summary>
        /// Auto-property, unlike the m_-prefixed fields; Copy carries it over too.
        /// </summary>
        public bool ignoreDuplication { get; set; }
        //if AudioClip is set, m_pathToClip is not needed, and vice versa
        public AudioClip m_clip = null;
        #endregion

        #region Callbacks
        public Sound2D.SoundFinishedPlaying m_finishedPlayingCallback = null;
        public Sound2D.SoundStoppedPlaying m_stoppedPlayingCallback = null;
        public Sound2D.SoundDownloadProgress m_downloadProgressCallback = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Fields not covered by parameters keep their initializer values: m_isPlayOnLoad false,
        /// m_delay 0, the localization fields unset, m_playOneShot false and no download progress
        /// callback.
        /// </summary>
        public SoundConfigParamObject(string pathToClip,
                                    string uniqueId = null,
                                    string tag = null,
                                    bool isStreamed = false,
                                    bool isLooped = false,
                                    bool isPlayOnAwake = true,
                                    bool destroyAfterPlaying = false,
                                    bool isKeepAlive = false,
                                    bool isPlayedThroughSceneLoad = false,
                                    AudioGroupType groupType = AudioGroupType.MASTER,
                                    float volume = 1.0f,
                                    float pitch = 1.0f,
                                    Sound2D.SoundFinishedPlaying finishedPlayingCallback = null,
                                    Sound2D.SoundStoppedPlaying stoppedPlayingCallback = null) {
            m_isStreamed = isStreamed;
            m_isLooped = isLooped;
            m_isPlayOnAwake = isPlayOnAwake;
            m_destroyAfterPlaying = destroyAfterPlaying;
            m_isKeepAlive = isKeepAlive;
            m_isPlayedThroughSceneLoad = isPlayedThroughSceneLoad;
            m_groupType = groupType;
            m_volume = volume;
            m_pitch = pitch;
            m_uniqueId = uniqueId;
            m_pathToClip = pathToClip;
            m_finishedPlayingCallback = finishedPlayingCallback;
            m_stoppedPlayingCallback = stoppedPlayingCallback;
            m_tag = tag;
        }
        /// <summary>
        /// Parameterless form used by Copy and by deserialization; every field keeps its
        /// initializer.
        /// </summary>
        public SoundConfigParamObject() { }
        #endregion

        /// <summary>
        /// Field-by-field copy. The AudioClip and the delegates are assigned by reference, so the
        /// copy shares the same clip object and callback targets.
        /// </summary>
        public SoundConfigParamObject Copy() {
            SoundConfigParamObject copy = new SoundConfigParamObject();
            copy.m_isStreamed = this.m_isStreamed;
            copy.m_isLooped = this.m_isLooped;
            copy.m_isPlayOnAwake = this.m_isPlayOnAwake;
            copy.m_destroyAfterPlaying = this.m_destroyAfterPlaying;
            copy.m_isKeepAlive = this.m_isKeepAlive;
            copy.m_isPlayedThroughSceneLoad = this.m_isPlayedThroughSceneLoad;
            copy.m_isPlayOnLoad = this.m_isPlayOnLoad;
            copy.m_stoppedDuringDownload = this.m_stoppedDuringDownload;
            copy.m_groupType = this.m_groupType;
            copy.m_volume = this.m_volume;
            copy.m_pitch = this.m_pitch;
            copy.m_delay = this.m_delay;
            copy.m_uniqueId = this.m_uniqueId;
            copy.m_localizedKey = this.m_localizedKey;
            copy.m_isLocalized = this.m_isLocalized;
            copy.m_localizationContext = this.m_localizationContext;
            copy.m_pathToClip = this.m_pathToClip;
            copy.m_tag = this.m_tag;
            copy.m_playOneShot = this.m_playOneShot;
            copy.ignoreDuplication = this.ignoreDuplication;
            copy.m_clip = this.m_clip;
            copy.m_finishedPlayingCallback = this.m_finishedPlayingCallback;
            copy.m_stoppedPlayingCallback = this.m_stoppedPlayingCallback;
            copy.m_downloadProgressCallback = this.m_downloadProgressCallback;
            return copy;
        }


        #region Comparison
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            SoundConfigParamObject other = obj as SoundConfigParamObject;
            if (other == null) {
                return false;
            }

            // Only unique id and path are compared, joined into one string where null counts as
            // empty. Volume, tag, clip and the other settings do not affect equality. Because the
            // parts are joined with nothing between them, id "ab" with path "c" matches id "a"
            // with path "bc".
            string thisComparison = this.m_uniqueId + string.Empty + this.m_pathToClip;
            string otherComaprison = other.m_uniqueId + string.Empty + other.m_pathToClip;

            if (thisComparison.Equals(otherComaprison)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the same joined string Equals compares, so objects that are equal always produce
        /// the same hash code.
        /// </summary>
        public override int GetHashCode() {
            return (this.m_uniqueId + string.Empty + this.m_pathToClip).GetHashCode();
        }
        #endregion
    }
}
