/*
 * Drives one classroom teacher character: picks a voice-over and animation sequence by index from
 * a request ID, preloads that voice and the background music, and plays the animation with the
 * voice once the GAF clip has loaded. Init runs SelectAudio and then SetAudio. The character
 * preload callback stores the sound ID and starts a coroutine that auto-plays once the clip is
 * loaded. The background callback holds the music until the clip's stop event marks the animation
 * finished. Init relies on the clip fetched in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;
using GAF.Assets;
using CYDAVIK.Assets.V2;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.Classroom.V1
{
	public sealed class Teacher : MonoBehaviour
	{

		//////////////////////////////////////////
		#region CONSTANTS
		
		private const string BG_AUDIO_URL = "/artwork/snd/basics/scenes/classroom/classroom_music.mp3";
		/// <summary>
		/// These two keys are what OnDisable passes to StopSound, not the unique IDs returned by
		/// the preloads.
		/// </summary>
		private const string CHARACTER_SOUND_KEY = "character_ClassroomMain";
		private const string BACKGROUND_SOUND_KEY = "background_ClassroomMain";
		/// <summary>
		/// Localization context shared by both preloads in SetAudio.
		/// </summary>
		private const string AUDIO_CONTEXT = "ClassroomMain";
		private const string BACKGROUND_AUDIO_REQUEST_KEY = "classroom_music";
		
		#endregion

		//////////////////////////////////////////
		#region SERIALIZED MEMBERS

		[SerializeField]
		private string[] GAF_SEQUENCES;
		
		/// <summary>
		/// Parallel to GAF_SEQUENCES and TEACHER_VO_REQUESTS: the index SelectAudio returns must be
		/// valid in all three, e.g. "CONTINUE_LESSON" is at index 1, so GAF_SEQUENCES[1] and
		/// TEACHER_VOS[1] are used.
		/// </summary>
		[SerializeField]
		private string[] TEACHER_VOS;

		#endregion

		//////////////////////////////////////////
		#region PUBLIC MEMBERS

		[SerializeField]
		private string[] TEACHER_VO_REQUESTS = {"START_FIRST_LESSON", "CONTINUE_LESSON", "START_NEXT_LESSON", "WELCOME_START_FIRST_LESSON", "WELCOME_CONTINUE_LESSON", "WELCOME_START_NEXT_LESSON"};

		#endregion

		//////////////////////////////////////////
		#region PROPERTIES

		public TeacherManager.TeacherType TeacherType
		{
			get { return m_teacherType; }
		}

		#endregion
		
		//////////////////////////////////////////
		#region PRIVATE MEMBERS
		
		private string m_teacherAudioID = string.Empty;
		/// <summary>
		/// Read by SelectAudio, so Init assigns it before selecting.
		/// </summary>
		private string m_teacherVORequestID = string.Empty;
		private GAF.Core.GAFMovieClip m_teacherGafClip;
		private float m_animationLength;
		private bool m_isReadyForTap;
		/// <summary>
		/// Index chosen by SelectAudio; used for both the animation sequence and the voice key.
		/// </summary>
		private int m_currentAudioIndex;
		private Collider m_topLevelCollider;
 		/// <summary>
 		/// Set on play and cleared by the stop event; stops a second play call from restarting a
 		/// running animation.
 		/// </summary>
 		private bool m_isAnimationPlaying;
		/// <summary>
		/// Set only by the stop event; gates when the background music may start.
		/// </summary>
		private bool m_isAnimationFinished;
		private TeacherManager.TeacherType m_teacherType;
		/// <summary>
		/// Set on first play and cleared in OnDisable; while set, SetAudio skips preloading and
		/// WaitAnimationReady skips the auto-play.
		/// </summary>
		private Boolean m_HadPlayedOnce;

		#endregion
		
		//////////////////////////////////////////
		#region PUBLIC METHODS
		
		public void Init(string voRequestId)
		{
			m_teacherVORequestID = voRequestId;
			m_currentAudioIndex = SelectAudio();
            // The sequence is set before the asynchronous audio preload starts.
            m_teacherGafClip.setSequence(GAF_SEQUENCES[m_currentAudioIndex]);
            SetAudio();
		}
		
		public void Init(string voRequestId, TeacherManager.TeacherType teacherType)
		{
			// The type is assigned after the base Init, by which time the preloads have already
			// been requested.
			Init(voRequestId);
			m_teacherType = teacherType;
		}
		
		#endregion

		//////////////////////////////////////////
		#region MONOBEHAVIOUR METHODS
		
		private void Awake()
		{
			// Every later use of the clip, including Init and OnEnable, depends on this lookup.
			m_teacherGafClip = GetComponent<GAF.Core.GAFMovieClip>();
			AttachColliders();
		}

        private void OnEnable()
		{
			m_isReadyForTap = false;
		
			// Paired with the unsubscribe in OnDisable, so each enable adds exactly one handler.
			m_teacherGafClip.on_stop_play += OnAnimationStopped;
		}

        private void SetAudio()
        {
            if (UnityAudioPlayerLocalized.instance != null)
            {
	            // Preloads only before the first play since the last enable; each preload reports
	            // through its own callback.
	            if (!m_HadPlayedOnce)
	            {
		            UnityAudioPlayerLocalized.instance.PreloadSound(new SoundConfigParamObject()
		            {
			            m_groupType = AudioGroupType.CONTENT_AUDIO,
			            m_localizedKey = TEACHER_VOS[m_currentAudioIndex],
			            m_localizationContext = AUDIO_CONTEXT
		            }, OnCharacterAudioReady);
		            
		            UnityAudioPlayerLocalized.instance.PreloadSound(new SoundConfigParamObject()
		            {
			            m_groupType = AudioGroupType.BACKGROUND_AUDIO,
			            m_localizedKey = BACKGROUND_AUDIO_REQUEST_KEY,
			            m_localizationContext = AUDIO_CONTEXT
		            }, OnBGAudioReady);
	            }
            }
        }
		
		/// <summary>
		/// Linear search returning the first matching index. A null or empty array gives 0; an
		/// unmatched ID logs an error and also gives 0, e.g. "FOO" against the six defaults returns
		/// 0.
		/// </summary>
		private int SelectAudio()
		{

			if (TEACHER_VO_REQUESTS == null || TEACHER_VO_REQUESTS.Length == 0)
			{
				return 0;
			}

			for (int i = 0; i < TEACHER_VO_REQUESTS.Length; i++)
			{
				if (m_teacherVORequestID == TEACHER_VO_REQUESTS[i])
				{
					return i;
				}
			}

			Debug.LogError(string.Format("Voiceover does not exist for voiceover request {0} on teacher {1}. Defaulting to {2}", m_teacherVORequestID, gameObject.name, 0));
			return 0;
		}
		
		public void PlayCharacterAnimation()
		{ 
			// Plays only after the voice has preloaded and while the teacher's grandparent object
			// is active.
			if (!(m_teacherAudioID != string.Empty && gameObject.transform.parent.parent.gameObject.activeSelf))
			{
				return;
			}
			
			if (m_isAnimationPlaying)
			{
				return;
			}
			
			m_HadPlayedOnce = true;
			m_isAnimationPlaying = true;
            m_teacherGafClip.setSequence(GAF_SEQUENCES[m_currentAudioIndex]);
			// Stopping before playing restarts the voice from its beginning.
			UnityAudioPlayerController.instance.StopSound(m_teacherAudioID);
			UnityAudioPlayerController.instance.PlaySoundById(m_teacherAudioID);
			m_teacherGafClip.gotoAndPlay(0);
			// Taps in Update only replay the animation after this first play.
			m_isReadyForTap = true;
		}

		private void OnDisable()
		{
			if (m_teacherGafClip != null)
			{
				m_teacherGafClip.stop();
				m_teacherGafClip.on_stop_play -= OnAnimationStopped;
			}

			// Resetting these flags lets the next enable preload and auto-play again.
			m_isAnimationPlaying = false;
			m_isAnimationFinished = false;
			m_HadPlayedOnce = false;
			
			if (UnityAudioPlayerController.instance != null)
			{
				UnityAudioPlayerController.instance.StopSound(CHARACTER_SOUND_KEY);
				UnityAudioPlayerController.instance.StopSound(BACKGROUND_SOUND_KEY);
			}
		}

		public void CleanTeacherGAF()
		{
			if (m_teacherGafClip != null)
			{
				// Drops texture references, then unloads each shared material and clears the clip
				// field.
				m_teacherGafClip.asset.dropLoadedTexturesReferences();
				Dictionary<string, Material> materials = m_teacherGafClip.getSharedMaterials();
				foreach (KeyValuePair<string, Material> material in materials)
				{
					Resources.UnloadAsset(material.Value);
				}
				materials.Clear();
				materials = null;
				m_teacherGafClip = null;
			}
		}

		IEnumerator WaitAnimationReady()
		{
			// Waits at least one frame, then polls each frame until the clip reports it is loaded.
			yield return null;
			
			while (!m_teacherGafClip.isLoaded)
			{
			    yield return null;
			}

			if (!m_HadPlayedOnce)
			{
				this.PlayCharacterAnimation();
			}
		}
		
		private void OnCharacterAudioReady(bool success, string uniqueId)
		{
			// Ignores failed or late results, such as one arriving after the object was
			// deactivated.
			if (success && gameObject != null && gameObject.activeInHierarchy)
			{
				m_teacherAudioID = uniqueId;
				StartCoroutine(WaitAnimationReady());
			}
		}

		private void OnAnimationStopped(GAFInternal.Core.IGAFMovieClip clip)
		{
			m_isAnimationPlaying = false;
			m_isAnimationFinished = true;
		}

		private void OnBGAudioReady(bool success, string uniqueId)
		{
			// Plays at once if the animation has already stopped; otherwise a coroutine waits for
			// the stop event.
			if (success && gameObject.activeInHierarchy)
			{
				if (m_isAnimationFinished)
				{
					if (uniqueId != string.Empty && !UnityAudioPlayerController.instance.IsPlaying(uniqueId))
					{
						UnityAudioPlayerController.instance.PlaySoundById(uniqueId);
					}
				}
				else
				{
					StartCoroutine(WaitAnimationFinished(uniqueId));
				}
			}
		}

		private bool MatchesBackground(string str)
		{
			return str == BACKGROUND_SOUND_KEY;
		}

		private IEnumerator WaitAnimationFinished(string uniqueId)
		{
			// Polls every frame; never ends if the stop event never fires.
			while (!m_isAnimationFinished)
			{
				yield return null;
			}
			
			if (uniqueId != string.Empty && !UnityAudioPlayerController.instance.IsPlaying(uniqueId))
			{
				UnityAudioPlayerController.instance.PlaySoundById(uniqueId);
			}
		}
		
		private void Update()
		{
			// Touches are examined only while the clip is not playing.
			if (!m_teacherGafClip.isPlaying()) //return if animation is playing
			{
				int touchCount = 0;
				foreach (Touch touch in Input.touches)
				{
					if (touch.phase == TouchPhase.Began)
					{
						touchCount++;
					}
				}

				// After the first hit plays the animation, m_isAnimationPlaying makes any further
				// hits in the same frame return early.
				for (int i = 0; touchCount > 0 && i < Input.touchCount; i++)
				{
					if (Input.touches[i].phase == TouchPhase.Began && IsHit(Input.touches[i].position))
					{
						if (m_isReadyForTap)
						{
							this.PlayCharacterAnimation();
						}
					}
				}	
			}
		}

		private bool IsHit(Vector3 position)
		{
			// Any open popup blocks the tap.
			CategoryPopUp popUp = CategoryPopUp.Find();
			if (popUp != null)
			{
				return false;
			}
			if (WindowsManager.instance.IsThereAnyPopupOpen)
			{
				return false;
			}
			
			const string TEACHER_TAG = "Teacher";
			
			// cast the ray
			Camera cam = ClassroomControl.instance.cam;
			Ray ray = cam.ScreenPointToRay(position);
			RaycastHit hit;
			bool isHit = Physics.Raycast(ray, out hit);

			// check to see if something was hit
			if (isHit)
			{
				// A hit counts if the collider's object or its parent is tagged Teacher, which
				// covers colliders added to children by AttachColliders.
				if (hit.transform.parent.CompareTag(TEACHER_TAG) || hit.transform.CompareTag(TEACHER_TAG)) 
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// When the root has no collider, adds a convex MeshCollider to each direct child with an
		/// enabled MeshRenderer, so raycasts in IsHit can reach the teacher.
		/// </summary>
		private void AttachColliders()
		{
			m_topLevelCollider = GetComponent<Collider>();

			if (m_topLevelCollider == null)
			{
				foreach (Transform child in transform)
				{
					MeshRenderer renderer = child.GetComponent<MeshRenderer>();
					if (renderer != null && renderer.enabled)
					{
						MeshCollider meshCollider = child.gameObject.AddComponent<MeshCollider>();
						meshCollider.convex = true;
					}
				}
			}
		}
		
		#endregion	
	}
}
