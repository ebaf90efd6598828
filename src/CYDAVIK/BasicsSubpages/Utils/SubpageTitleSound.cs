/*
 * Plays a subpage's title sound. When the app is not on the old version, SetAudio plays the key
 * directly through the localized player in the "BasicsSubpages" context, with play on awake, the
 * content group and an optional tag. Otherwise it builds a CDN path from the root and the asset
 * path, preloads the clip, and calls Play, which restarts a coroutine that asks the controller to
 * play it by id. Pause stops the coroutine, any AudioSource on this object, and all sounds through
 * the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.Core.V1;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class SubpageTitleSound : MonoBehaviour
    {
        Coroutine m_coroutine;

        public void SetAudio(string audioUrl, string tag = null)
        {
            // Read before the branch, but used only in the old-version branch.
            string cdnContentUrl = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");

            if (!CYDAVIK.Core.V1.AppData.AppData.isOldComVersion())
            {
                UnityAudioPlayerLocalized.instance.PlaySound(new SoundConfigParamObject
                {
                    m_localizationContext = "BasicsSubpages",
                    m_localizedKey = audioUrl,
                    m_isPlayOnAwake = true,
                    m_groupType = AudioGroupType.CONTENT_AUDIO,
                    m_tag = tag
                });

                Debug.Log("Playing title audio via new style. Audio file name: " + audioUrl);
            }
            else
            { 
                if (!string.IsNullOrEmpty(cdnContentUrl))
                {
                    string audioAssetURL = CYDAVIK.BasicsLandingPage.MonoMVC.V1.MainController.instance.GetAudioAsset(audioUrl);

                    if (!string.IsNullOrEmpty(audioAssetURL))
                    {
                        // Preloading uses root plus asset path, while the coroutine plays root,
                        // "/" and the id; audioUrl serves as the id for both requests.
                        cdnContentUrl += audioAssetURL;

                        CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PreloadSound(new SoundConfigParamObject
                        {
                            m_uniqueId = audioUrl,
                            m_pathToClip = cdnContentUrl,
                            m_isPlayOnAwake = false,
                            m_groupType = AudioGroupType.CONTENT_AUDIO
                        });

                        Play(audioUrl);
                    }
                    else
                    {
                        Debug.LogError("Could not retrieve audio asset url from MainController.");
                    }
                }
                else
                {
                    Debug.LogError("Could not retrieve cdn_content_root_url.");
                }
            }
        }

        public void Play(string audioUrl)
        {
            // Stops a running coroutine so only one play request is active; the handle is replaced
            // on the next line.
            if (m_coroutine != null) StopCoroutine(m_coroutine);
            m_coroutine = StartCoroutine(StartPlaySoundUnity(audioUrl));
        }

        IEnumerator StartPlaySoundUnity(string uniqueId)
        {
            string cdnContentUrl = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");

            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.PlaySound(new SoundConfigParamObject
            {
                m_uniqueId = uniqueId,
                m_pathToClip = cdnContentUrl + "/" + uniqueId
            });

            yield return null;
        }
        
        public void Pause()
        {
            if (m_coroutine != null) StopCoroutine(m_coroutine);

            if (GetComponent<AudioSource>())
            {
                AudioSource comp = GetComponent<AudioSource>();
                comp.Stop();
            }

            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopAllSounds(true);
        }

        /// <summary>
        /// Replays the given id through Play, which restarts any running coroutine.
        /// </summary>
        private void OnPlaySound(string uniqueId)
        {
            Play(uniqueId);
        }
    }
}
