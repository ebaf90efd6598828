/*
 * Toddler play screen where tapping an animated prop plays its sound and restarts its animations,
 * a crank triggers random props, and ladybug sliders play numbered slide sounds.
 * AnimationTriggerButtonHandler starts its child Animators and GAF clips when its named sound
 * starts or fails to play. ToddlerTimeLandingPage preloads the audio listed in the assets payload
 * and keeps the loading indicator up until the expected number of load callbacks has arrived.
 * During pointer setup it also collects animated children, so the crank can click them.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using GAF.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.DalneTia.ToddlerTime
{
	[ButtonHandlerClass("AnimationTrigger")]
	public class AnimationTriggerButtonHandler : ButtonHandlerAdditionalContentParametersHandler
	{
		private Animator[] m_animators;
		private GAFMovieClip[] m_movieclips;
		/// <summary>
		/// One saved state per animator, index-aligned with m_animators; a fullPathHash of zero
		/// means no state has been captured yet.
		/// </summary>
		private AnimatorStateInfo[] m_stateInfo;

		protected override void Awake()
		{
			base.Awake();

			if (m_animators == null)
			{
				m_animators = GetComponentsInChildren<Animator>();
				if (m_animators.Length > 0)
				{
					m_stateInfo = new AnimatorStateInfo[m_animators.Length];
					foreach (Animator a in m_animators)
					{
						// Animators start disabled and hold still until StartAnimation enables
						// them.
						a.enabled = false;
					}
				}
			}

			if (m_movieclips == null)
			{
				m_movieclips = GetComponentsInChildren<GAFMovieClip>();
			}
		}
		
		private System.Collections.IEnumerator UpdateDefaultStates(int animatorIndex)
		{
			// Waits one frame so the animator is in its state before that state is recorded for
			// later replays.
			yield return null;
			m_stateInfo[animatorIndex] = m_animators[animatorIndex].GetCurrentAnimatorStateInfo(0);
		}

		private void OnPlayRequestCallback(bool success, string uniqueId)
		{
			if (!success)
			{
				// If the sound cannot play, the animation still runs without it.
				StartAnimation(null);
			}
		}

		private void StartAnimation(string uniqueId)
		{
			if (m_animators != null)
			{
				for (int i = 0; i < m_animators.Length; i++)
				{
					Animator animator = m_animators[i];
					// With no saved state, the next state is used for this play, and the current
					// state is captured a frame later for later clicks.
					if (0 == m_stateInfo[i].fullPathHash)
					{
						m_stateInfo[i] = animator.GetNextAnimatorStateInfo(0); //Should be wrong, but just in case of non state saved this is a workaround
						StartCoroutine(UpdateDefaultStates(i));
					}
					animator.enabled = true;
					animator.Play(m_stateInfo[i].fullPathHash, 0, 0f); //keep all animators in sync
				}
			}
			else
			{
				Debug.Log("No animators on " + name + " button");
			}

			if (m_movieclips != null)
			{
				foreach (GAFMovieClip mc in m_movieclips)
				{
					mc.stop();
					mc.play();
				}
			}
			else
			{
				Debug.Log("No movieclips on " + name + " button");
			}
		}

		public override void OnButtonClicked(GameObject sender)
		{
			SendClickAnalytics();
			// The sound id is this GameObject's name. StartAnimation and OnPlayRequestCallback are
			// passed as the two callbacks; the second starts the animation only when the request
			// fails.
			UnityAudioPlayerController.instance.PlaySoundById(name, StartAnimation, OnPlayRequestCallback);
		}

	}

	public class ToddlerTimeLandingPage : Pages.V1.BasePageWithParameters
	{
		private static readonly List<string> BACKGROUND_MUSIC_KEYS = new List<string>{ "five_little_monkeys", "pop_goes_the_weasel", "my_bonnie", "itsy_bitsy_spider", "london_bridge" };
		private static readonly List<string> RANDOM_SOUND_KEYS = new List<string>{ "lever_pull", "aoogah", "bell_ring_1", "bell_ring_2", "boing", "bounce", "kazoo_song", "horn_1", "horn_2", "harp_twinkle", "party_whistle", "squeak_1", "squeak_2", "whistle_1", "whistle_2" };
		private const string AUDIO_PREFIX = "toddler_time_";
		private const string AUDIO_ASSETS_KEY = "toddler_time_page_audio";
		private const string CRANK_BUTTON = "Crank";
		private const int FIRST_LADYBUG_SLIDER_SOUND_IDX = 1;
		private const int NUM_LADYBUG_SLIDER_SOUNDS = 13;
		private const string BASE_LADYBUG_SLIDER_SOUND = "slide_";

		private int m_lastLadybugSliderIndex;
		
		private List<string> m_randomSoundNames = new List<string>();
		private List<ButtonHandler> m_animationButtons = new List<ButtonHandler>();
		
		private int m_TotalNumAudioClips;
		private int m_AudioClipsLoaded;

		protected override void Awake()
		{
			base.Awake();
			// Any Slider child whose name contains "ladybug", in any letter case, drives the slide
			// sounds.
			Slider [] sliders = GetComponentsInChildren<Slider>();
			for (int i=0; i<sliders.Length; ++i)
			{
				if (sliders[i].name.ToLowerInvariant().Contains("ladybug"))
				{
					sliders[i].onValueChanged.AddListener(OnLadybugSliderValueChanged);
				}
			}

			LoadingIndicatorHandler.instance.ShowProgressIndicator();
		}

		protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
		{
			// Random.Range with int bounds excludes the upper bound, so one of indices 0 to 4 is
			// chosen on each load.
			string backgroundMusicKey = BACKGROUND_MUSIC_KEYS[UnityEngine.Random.Range(0, BACKGROUND_MUSIC_KEYS.Count)];
			
			if (data.m_payload != null)
			{
				GetAssetsPayload getAssetsPayload = data.m_payload;
				// Expected load callbacks are every asset except the four skipped background
				// tracks; for example, 40 assets gives 40 - 4 = 36. This matches only when all
				// five background keys appear in the list.
				m_TotalNumAudioClips = getAssetsPayload.m_assets[AUDIO_ASSETS_KEY].Count - (BACKGROUND_MUSIC_KEYS.Count - 1);

				foreach (KeyValuePair<string, string> keyValuePair in getAssetsPayload.m_assets[AUDIO_ASSETS_KEY])
				{
					SoundConfigParamObject soundConfigObj = new SoundConfigParamObject();
					soundConfigObj.m_uniqueId = AUDIO_PREFIX + keyValuePair.Key;
					soundConfigObj.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + keyValuePair.Value;
					soundConfigObj.m_isPlayOnAwake = false;
					if(keyValuePair.Key == backgroundMusicKey)
					{
						soundConfigObj.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
						soundConfigObj.m_isPlayOnLoad = true;
						soundConfigObj.m_isLooped = true;
					}
					else
					{
						// Background tracks that were not chosen are skipped before preloading, so
						// only one track loads and none enters the random sound pool.
						soundConfigObj.ignoreDuplication = true;
						soundConfigObj.m_groupType = AudioGroupType.EFFECT_AUDIO;
						//don't load background music multiple times
						if(BACKGROUND_MUSIC_KEYS.Contains(keyValuePair.Key))
						{
							continue;
						}
					}
					UnityAudioPlayerController.instance.PreloadSound(soundConfigObj, OnSoundLoaded);

					if(RANDOM_SOUND_KEYS.Contains(keyValuePair.Key))
					{
						m_randomSoundNames.Add(AUDIO_PREFIX + keyValuePair.Key);
					}
				}
			}
			else
			{
				Debug.LogError("Could not download assets list from GetAssets, using key: " + AUDIO_ASSETS_KEY);
				LoadingIndicatorHandler.instance.ShowProgressIndicator(state:false);
			}
		}

		protected override void AddPointerEventHandler(GameObject child)
		{
			base.AddPointerEventHandler(child);

			var pointerEventHandler = child.GetComponent<PointerEventHandler>();
			pointerEventHandler.useTapRate = false;
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			if (child.name == CRANK_BUTTON)
			{
				// The crank gets the random-animation action; other children count as animation
				// buttons when they or their descendants have an Animator or a GAFMovieClip.
				pointerEventHandler.OnTapAction += OnCrankButtonPress;
			}
			else if (child.GetComponentInChildren<Animator>() != null ||
			         child.GetComponentInChildren<GAFMovieClip>() != null)
			{
				m_animationButtons.Add(child.GetComponent<ButtonHandler>());
			}
		}

		private void PlayRandomSound()
		{
			// An empty pool, for example when the payload had no random keys, plays nothing.
			if(m_randomSoundNames.Count > 0)
			{
				int randomSoundIdx = UnityEngine.Random.Range(0, m_randomSoundNames.Count);
				PlayManualSound(m_randomSoundNames[randomSoundIdx]);
			}
		}
		
		private void PlayLadybugSliderSound(int soundIdx)
		{
			PlayManualSound(AUDIO_PREFIX + BASE_LADYBUG_SLIDER_SOUND + soundIdx);
		}

		private void StopLadybugSliderSound(int soundIdx)
		{
			UnityAudioPlayerController.instance.StopSound(AUDIO_PREFIX + BASE_LADYBUG_SLIDER_SOUND + soundIdx);
		}
		
		private void PlayManualSound(string soundName)
		{
			UnityAudioPlayerController.instance.PlaySoundById(soundName);
		}
		
		private void StopManualSound(string soundName)
		{
			UnityAudioPlayerController.instance.StopSound(soundName);
		}

		private void OnLadybugSliderValueChanged(float value)
		{
			int min = FIRST_LADYBUG_SLIDER_SOUND_IDX;
			int max = NUM_LADYBUG_SLIDER_SOUNDS;
			//value(0-1) --> scaledFloat(min-max) --> scaledInt --> clamped(min,max)
			int newIndex = Mathf.Clamp(Mathf.RoundToInt(Mathf.Lerp(min,max,value)), min, max);
			// Example: a value of 0.5 gives Lerp(1, 13, 0.5) = 7, so toddler_time_slide_7 plays; a
			// value of 0 gives 1 and a value of 1 gives 13. Sounds change only when the rounded
			// index changes.
			if (m_lastLadybugSliderIndex != newIndex)
			{
				// m_lastLadybugSliderIndex starts at 0, so the first change has nothing to stop.
				if (m_lastLadybugSliderIndex > 0)
				{
					StopLadybugSliderSound(m_lastLadybugSliderIndex);
				}
				m_lastLadybugSliderIndex = newIndex;
				PlayLadybugSliderSound(newIndex);
			}
		}

		private void OnCrankButtonPress()
		{
			// Picks from a copy and removes each chosen handler, so one crank press clicks one to
			// three distinct animation buttons and m_animationButtons is left unchanged.
			List<ButtonHandler> copyList = new List<ButtonHandler>(m_animationButtons);
			int numAnimations = UnityEngine.Random.Range(1, 4);
			
			for(int i = 0; i < numAnimations; ++i)
			{
				int index = UnityEngine.Random.Range(0, copyList.Count);
				copyList[index].OnButtonClicked(copyList[index].gameObject);
				copyList.RemoveAt(index);
			}
			
			PlayRandomSound();
		}

		protected override void OnSoundLoaded(bool succes, string id)
		{
			// Counts every callback, successful or not, and hides the indicator once the count
			// reaches the total set in OnReceivedData.
			++m_AudioClipsLoaded;
			if (m_AudioClipsLoaded == m_TotalNumAudioClips)
			{
				LoadingIndicatorHandler.instance.ShowProgressIndicator(state:false);
			}
		}
	}
}
