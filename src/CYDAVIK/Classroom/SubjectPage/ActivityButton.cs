/*
 * Drives one activity tile on a subject page. Create instantiates it from a Resources prefab,
 * Initialize binds an ActivityGroupInfo, and SetVisible shows the tile, refreshes its star badge
 * and starts an HTTP download of its preview icon. Play counts either come with the data or arrive
 * later through the data's receivedPlayCount event. Holding the tile for MAX_TAP_DURATION raises
 * activitySoundPlayed with the sound URL, while a shorter tap lets the button click raise
 * activityPressed. ClearActivity unbinds the data and releases any downloaded icon so the tile can
 * be bound again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Audio;
using System.Text;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using System.Text.RegularExpressions;

namespace CYDAVIK.Classroom.SubjectPage
{
	public class ActivityButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		//-------------------------
		// Constants
		//-------------------------
		private static string[] s_activityTypes;
		private const string VISIBILITY_BOX = "CullingArea";
		private const float MAX_TAP_DURATION = 0.5f;
		private const string PREFAB_NAME = "SubjectPageActivityButton";

		//-------------------------
		// Variables
		//-------------------------
		private Classroom.V1.ActivityGroupInfo m_data;
		private int m_activityID;

		//--
		// Inspector
		//--
		[Header("Content")]
		[SerializeField] private GameObject m_group;
		[SerializeField] private Button m_button;
		[SerializeField] private Image m_starImage;
		[SerializeField] private TextMeshProUGUI m_starLabel;
		[SerializeField] private Image m_activityPreview;
		[TranslationKeyIsValueInInspector]
		[SerializeField] private TextMeshProUGUI m_activityLabel;
		[SerializeField] protected List<Sprite> m_starSprites = new List<Sprite>();
		/// <summary>
		/// Ascending play-count thresholds, index-aligned with m_starSprites; the badge uses the
		/// sprite of the highest threshold the count reaches.
		/// </summary>
		[SerializeField] protected int[] m_starLevels = new int[] { 0, 1, 2, 3 };
		
		private int m_plays;
		/// <summary>
		/// Set only once a downloaded icon is on the preview; RemoveSprite destroys the sprite and
		/// texture only while this is true, so prefab sprites are unassigned rather than destroyed.
		/// </summary>
		private bool m_iconLoaded;
		/// <summary>
		/// True while an icon request is in flight, which stops SetVisible from sending another.
		/// </summary>
		private bool m_downloadingIcon;
		private bool m_hasPlaysCount;
		private Sound playableSound;
		private BestHTTP.HTTPRequest m_iconRequest;
		private bool m_initialized;
		/// <summary>
		/// Non-null from pointer down until the hold delay elapses; OnPress treats null as a long
		/// press and ignores the click.
		/// </summary>
		private Coroutine m_rolloverCoroutine;
		private AudioPlayerController m_audioPlayer;

		//--
		// Properties
		//--
		public V1.ActivityGroupInfo data 
		{ 
			get { return m_data; }
		}
		public float Height { get; private set; }
		public Rect Rect { get; private set; }

		public string iconRootUrl {get; set;}

		//--
		// Enums
		//--
		[Serializable]
		public class ActivityIconTransformInfo
		{
			public Vector3 Position;
			public Vector2 Size;
			public ActivityIconType Type = ActivityIconType.OTHERS;
		}

		public enum ActivityIconType
		{
			BOOK,
			SONG,
			CHANTS,
			OTHERS
		}

		//--
		// Delegates
		//--
		public delegate void ActivityPressedDelegate(V1.ActivityGroupInfo subjectPageActivityInfo);
		public delegate void ActivitySoundPlayDelegate(string url);
		public delegate void IconLoadedDelegate(Texture2D icon);

		//--
		// Events
		//--
		public event ActivityPressedDelegate activityPressed;
		public event ActivitySoundPlayDelegate activitySoundPlayed;

		//--
		// Unity Life Cycle
		//--
		private void Awake()
		{
			// The names are kept in a static array, so they are built once and shared by every
			// instance.
			if(s_activityTypes == null)
			{
				Array values = Enum.GetValues(typeof(ActivityIconType));
				if(values.Length > 0)
				{
					s_activityTypes = new string[values.Length];
					for(int _i = 0; _i < values.Length; _i++)
					{
						s_activityTypes[_i] = ((ActivityIconType)values.GetValue(_i)).ToString();
					}
				}
			}
            
            //--
            // Parent button
            //--
			if(m_button == null)
			{
                m_button = gameObject.AddComponent<Button>();
			}

			m_button.onClick.AddListener(OnPress);

			//--
			// Set the activity labels
			//--
			if(m_activityPreview != null)
			{
				// m_iconLoaded is still false here, so any prefab sprite is only unassigned, not
				// destroyed.
				RemoveSprite(m_activityPreview);

				m_activityPreview.color = Color.clear;
			}

			m_starLabel.text = string.Empty;

			// Size comes from the prefab layout at Awake; Height and Rect keep these values
			// afterwards.
			Rect = ((RectTransform)transform).rect;
			Height = Rect.height;
		}
		
		private void OnDestroy()
		{
			if(m_button != null)
			{
				m_button.onClick.RemoveListener(OnPress);
			}

			if(m_data != null)
			{
				m_data.receivedPlayCount -= OnPlayCountReceived;
			}

			RemoveSprite(m_activityPreview);

			for(int _i = 0; _i < m_starSprites.Count; _i++)
			{
				Resources.UnloadAsset(m_starSprites[_i]);
				m_starSprites[_i] = null;
			}
			m_starSprites.Clear();
		}

		//--
		// Public Methods
		//--
		public void SetLabelSize(int size)
		{
			m_activityLabel.fontSize = size;
		}
		
		//--
		// Public Static Methods
		//--
		public static ActivityButton Create(Transform parent)
		{
			// Each failing step logs an error and returns null, so callers must check the result.
			GameObject prefab = Resources.Load<GameObject>(PREFAB_NAME);
			if(prefab == null)
			{
				Debug.LogError("Original prefab load failed!");
				return null;
			}

			GameObject thumbnailGO = Instantiate(prefab);

			//--
			// Parent and configure the GO as our Activity Icon
			//--
			if(thumbnailGO == null)
			{
				Debug.LogError("Instantiate GroupActivityIcon prefab failed!");
				return null;
			}

			// worldPositionStays false keeps the prefab's local layout under the new parent.
			thumbnailGO.transform.SetParent(parent, false);

			ActivityButton control = null;
			control = thumbnailGO.GetComponent<ActivityButton>();
			if(control == null)
			{
				Debug.LogError("GroupActivityIcon prefab is corrupted");
				return null;
			}

			return control;
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		/// <param name="sourceData">Source data.</param>
		/// <param name="infos">Position info.</param>
		public void Initialize(V1.ActivityGroupInfo sourceData, ActivityIconTransformInfo[] infos)
		{
			Initialize(sourceData);
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		/// <param name="sourceData">Source data.</param>
		public void Initialize(V1.ActivityGroupInfo sourceData)
		{
			m_data = sourceData;
			if(m_data != null)
			{
				// A count above -1 is treated as known; otherwise the stars wait for
				// receivedPlayCount, handled by OnPlayCountReceived.
				if(m_data.m_playCount > -1)
				{
					SetStarCount(m_data.m_playCount);
				}
				else
				{
					m_data.receivedPlayCount += OnPlayCountReceived;
				}

				if(m_activityLabel != null)
				{
					m_activityLabel.text = PrepareTextLabel(m_data.m_iconLabel);
				}
			}

			// Hiding the group makes the next SetVisible(true) see a change, which is what
			// triggers the star refresh and the icon download.
			if(m_group != null && m_group.activeSelf)
			{
				m_group.SetActive(false);
			}

			m_initialized = true;
		}

		private string PrepareTextLabel(string text)
		{
			// Removes bracketed parts non-greedily, so each {…}, (…) or […] pair goes separately,
			// then collapses space runs. Example: "Apple (v2) [x] pie" becomes "Apple   pie", then
			// "Apple pie"; edges are not trimmed, so "(x) Hi" gives " Hi".
			string pattern = @"(\{.*?\}|\(.*?\)|\[.*?\])";
			string result = text;
			result = Regex.Replace(result, pattern, string.Empty);

			// \1 needs a second space after the captured one, so single spaces are left alone.
			pattern = @"(\ )+\1";
			result = Regex.Replace(result, pattern, " ");

			return result;
		}

		/// <summary>
		/// Stores the count back on the shared data so later SetVisible calls reuse it.
		/// </summary>
		private void OnPlayCountReceived(int count)
		{
			m_data.m_playCount = count;
			SetStarCount(m_data.m_playCount);
		}

		public void SetStarCount(int count)
		{
			var sb = new StringBuilder(count <= 0 ? 1 : count.ToString().Length);
			sb.Append(count.ToString());

			// Zero or negative counts show no number; the sprite still follows the thresholds.
			m_starLabel.text = count <= 0 ? string.Empty : sb.ToString();

			int starSpriteIndex = 0;
			// Keeps the last threshold the count reaches. With levels {0,1,2,3}: count 2 gives
			// index 2, count 7 gives 3, and a negative count matches none and keeps 0.
			for(int _i = 0; _i < m_starLevels.Length; _i++)
			{
				if(count >= m_starLevels[_i])
				{
					starSpriteIndex = _i;
				}
			}

			// Clamps to the last sprite when there are fewer sprites than thresholds.
			if(starSpriteIndex >= m_starSprites.Count)
			{
				starSpriteIndex = m_starSprites.Count - 1;
			}
			
			if(m_starImage != null)
			{
				m_starImage.sprite = m_starSprites[starSpriteIndex];
			}
		}
		
		public bool SetVisible(bool visible = true, bool ignoreFirst = false)
		{
			// Acts only when the state changes, so repeated calls with the same value do nothing.
			if(m_group != null && visible != m_group.activeSelf)
			{
				m_group.SetActive(visible);
				if(visible)
				{
					SetStarCount(m_data.m_playCount);

					// Starts a download unless one is running, the icon is loaded, or Initialize
					// has not run; a failed download leaves m_iconLoaded false, so the next show
					// retries.
					if(!m_iconLoaded && !m_downloadingIcon && m_initialized)
					{
						m_downloadingIcon = true;
						DownloadIconViaHTTP();
					}
				}
			}

			return true;
		}

		//--
		// Preview Code
		//--
		private void DownloadIconViaHTTP()
		{
			if(m_data != null)
			{
				// The URL is iconRootUrl and m_iconUrl joined by one slash; the Uri constructor
				// needs the result to be absolute.
				var sb = new StringBuilder(100);
				sb.Append(iconRootUrl);
				sb.Append("/");
				sb.Append(data.m_iconUrl);

				m_iconRequest = new BestHTTP.HTTPRequest(new Uri(sb.ToString()), OnIconDownloadComplete);
				m_iconRequest.Send();
			}
		}

		private void AbortDownloadingIcon()
		{
			if(m_iconRequest != null)
			{
				// Aborts only requests not yet in a final state; the flag is cleared either way.
				if(m_iconRequest.State == BestHTTP.HTTPRequestStates.Initial ||
				   m_iconRequest.State == BestHTTP.HTTPRequestStates.Processing ||
				   m_iconRequest.State == BestHTTP.HTTPRequestStates.Queued)
				{
					m_iconRequest.Abort();
				}
			}

			m_downloadingIcon = false;
		}

		private void OnIconDownloadComplete(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
		{
			// Unity's overloaded equality makes this true once the component is destroyed, so a
			// late response is dropped.
			if(this == null)
				return;
			
			m_downloadingIcon = false;
			if(originalRequest.State == BestHTTP.HTTPRequestStates.Finished &&
			   response.IsSuccess)
			{
				// The decoded texture is read only for its size; a fresh RGBA32 texture without
				// mipmaps is filled from the raw bytes by LoadImage.
				Texture2D _icon = response.DataAsTexture2D;
				_icon = new Texture2D(_icon.width, _icon.height, TextureFormat.RGBA32, false);
				_icon.LoadImage(response.Data);

				if(_icon != null && m_activityPreview != null)
				{
					// Runs before m_iconLoaded is set, so on the first load a prefab sprite is
					// unassigned rather than destroyed.
					RemoveSprite(m_activityPreview);

					int _width = _icon.width;
					int _height = _icon.height;

					m_activityPreview.sprite = Sprite.Create(_icon, new Rect(0, 0, _width, _height), new Vector2(0.5f, 0.5f), 1f);
					m_activityPreview.color = Color.white;
							
					_icon = null;				
					// Releases the texture the response created for DataAsTexture2D; the preview
					// keeps the copy.
					response.UnloadTexture();

					m_iconLoaded = true;
					
					response = null;
				}
			}
		}

		public void ClearActivity()
		{
			// Drops all subscribers so a reused tile does not raise events to its previous
			// listeners.
			activityPressed = null;
			activitySoundPlayed = null;
			m_data.receivedPlayCount -= OnPlayCountReceived;

			m_downloadingIcon = false;
			if(m_iconRequest != null)
			{
				m_iconRequest.Abort();
			}

			if(m_activityPreview != null)
			{
				// Runs while m_iconLoaded is still true, so the downloaded sprite and texture are
				// destroyed before the flag resets.
				RemoveSprite(m_activityPreview);
			}
			m_iconLoaded = false;

			//--
			// Clear the activity labels
			//--
			if(m_activityLabel != null)
			{
				m_activityLabel.text = null;
			}
            
			m_data = null;
		}

		//--
		// Privates
		//--
		private void RemoveSprite(Image image)
		{
			if(image != null && image.sprite != null)
			{
				if(m_iconLoaded)
				{
					Destroy(image.sprite.texture);

					Destroy(image.sprite);
				}

				image.sprite = null;
				
				image.color = Color.clear;
			}
		}
		
		private void OnPress()
		{
			// Null means the hold delay elapsed and the sound was raised, so the click is ignored;
			// a short tap stops the coroutine but leaves the field set, so the press goes through.
			if(m_rolloverCoroutine == null)
				return;

			if(activityPressed != null)
				activityPressed(m_data);
		}

		private System.Collections.IEnumerator PlayRollOverAudio()
		{
			// Pointer up or exit before this delay stops the coroutine, so no sound is raised.
			yield return new WaitForSeconds(MAX_TAP_DURATION);
			if(activitySoundPlayed != null)
			{
				activitySoundPlayed(m_data.m_soundUrl);
			}
			m_rolloverCoroutine = null;
		}

		private void StopRollOverAudioRoutine()
		{
			if(m_rolloverCoroutine != null)
			{
				StopCoroutine(m_rolloverCoroutine);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			m_rolloverCoroutine = StartCoroutine(PlayRollOverAudio());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			StopRollOverAudioRoutine();
		}
    
	    public void OnPointerExit(PointerEventData eventData)
	    {
			// Leaving the button also cancels the hold, so dragging off does not trigger the
			// sound.
			StopRollOverAudioRoutine();
	    }
	}
}
