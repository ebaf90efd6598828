using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	public delegate void GameEventHandler();

	/// <summary>
	/// Base of the puzzle games (jigsaw, cutout): the puzzle UI, the tray of pieces, the level
	/// selector, the music, and the end of the activity (completion audio, then the ticket machine).
	/// </summary>
	public class GameController : MonoBehaviour
	{
		public const string CONTAINER_NAME = "GameController";
		public const string SOUND_TAG = "puzzlesaudio";
		public const string CID_VARIANT = "cid";

		public event GameEventHandler GameOver;

		protected Dictionary<string, string> m_navigationParameters = new Dictionary<string, string>();
		protected string m_platform;
		protected ActivityApiHandler m_apiHandler;
		protected long m_gameResultId;
		protected Board m_board;
		protected UILayer m_uiLayer;
		protected PuzzleToolBox m_toolBox;
		protected LevelSelector m_levelSelector;
		protected int m_levels;
		protected int m_currentLevel;
		protected int m_piecesPlaced;
		protected List<SoundConfigParamObject> m_bgMusic;
		protected SoundConfigParamObject m_puzzleCompletedSound;
		protected bool m_isCompletionAudioLoaded;

		public static string contentUrl
		{
			get
			{
				return WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
			}
		}

		public static GameController instance
		{
			get
			{
				GameObject go = GameObject.Find(CONTAINER_NAME);
				GameController result = go != null ? go.GetComponent<GameController>() : null;
				return result != null ? result : FindObjectOfType<GameController>();
			}
		}

		public UILayer uiLayer
		{
			get { return m_uiLayer; }
		}

		public PuzzleToolBox toolBox
		{
			get { return m_toolBox; }
		}

		/// <summary>Finds the puzzle UI of the scene and wires the tray's and the UI's buttons.</summary>
		protected void Initialize(int startingLevel)
		{
			m_currentLevel = startingLevel;
			m_piecesPlaced = 0;

			m_uiLayer = UILayer.Find();
			m_toolBox = m_uiLayer.GetComponentInChildren<PuzzleToolBox>(true);

			if (m_toolBox.hintButton != null)
			{
				m_toolBox.hintButton.onClick.AddListener(OnHintButtonClick);
			}
			if (m_toolBox.headerButton != null && m_toolBox.headerButton.button != null)
			{
				m_toolBox.headerButton.button.onClick.AddListener(OnHeaderButtonClick);
			}

			PuzzleUiRoot puzzleUiRoot = m_uiLayer.gameObject.GetComponent<PuzzleUiRoot>();
			if (puzzleUiRoot != null && puzzleUiRoot.listenButton != null)
			{
				puzzleUiRoot.listenButton.onClick.AddListener(OnListenButtonClick);
			}
		}

		private void OnHeaderButtonClick()
		{
			if (m_levelSelector != null)
			{
				m_levelSelector.SetLevel(m_currentLevel);
				m_levelSelector.RequestShow();
			}
		}

		protected void InitializeAudio(string[] backgroundMusicPaths, string completionAudioPath)
		{
			m_bgMusic = new List<SoundConfigParamObject>();

			if (backgroundMusicPaths != null)
			{
				foreach (string path in backgroundMusicPaths)
				{
					SoundConfigParamObject sound = new SoundConfigParamObject();
					sound.m_tag = SOUND_TAG;
					sound.m_uniqueId = SOUND_TAG + "_" + path;
					sound.m_pathToClip = contentUrl + path;
					sound.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
					sound.m_finishedPlayingCallback = PlayRandomBackgroundMusic;
					sound.m_isStreamed = false;
					m_bgMusic.Add(sound);
				}
			}

			m_isCompletionAudioLoaded = !string.IsNullOrEmpty(completionAudioPath);
			if (m_isCompletionAudioLoaded)
			{
				m_puzzleCompletedSound = new SoundConfigParamObject();
				m_puzzleCompletedSound.m_tag = SOUND_TAG;
				m_puzzleCompletedSound.m_uniqueId = completionAudioPath;
				m_puzzleCompletedSound.m_pathToClip = contentUrl + completionAudioPath;
				m_puzzleCompletedSound.m_groupType = AudioGroupType.CONTENT_AUDIO;
				m_puzzleCompletedSound.m_finishedPlayingCallback = OnCompletionAudioEnd;
				UnityAudioPlayerController.instance.PreloadSound(m_puzzleCompletedSound);
			}

			PlayRandomBackgroundMusic(null);
		}

		private void PlayRandomBackgroundMusic(string id)
		{
			if (m_bgMusic == null || m_bgMusic.Count == 0)
			{
				return;
			}

			int index = UnityEngine.Random.Range(0, m_bgMusic.Count);
			UnityAudioPlayerController.instance.PlaySound(m_bgMusic[index], null);
		}

		public void PlayPiecePlacedAudio()
		{
			if (m_toolBox != null && m_toolBox.piecePlacedAudio != null)
			{
				m_toolBox.piecePlacedAudio.Play();
			}
		}

		protected virtual void OnErrorOccured(string errorInfo)
		{
			if (!string.IsNullOrEmpty(errorInfo))
			{
				Debug.LogError(errorInfo);
			}

			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
			Transmitter.instance.Send(new OpenPopupSC("POPUP_ERROR_OCCURED"));
		}

		protected void OnGameOver()
		{
			OnActivityEnd();

			if (m_isCompletionAudioLoaded)
			{
				UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.ROLLOVER_AUDIO);
				UnityAudioPlayerController.instance.PlaySound(m_puzzleCompletedSound);
			}
			else
			{
				OnCompletionAudioEnd(null);
			}
		}

		protected void OnEndActivityRequestComplete(CYDAVIKWebServicesResponse<EndPuzzleActivityPayload> apiResponse)
		{
			Debug.Log("GameController OnEndActivityRequestComplete: " + JsonConvert.SerializeObject(apiResponse));

			if (apiResponse == null || !apiResponse.m_success || apiResponse.m_payload == null)
			{
				OnErrorOccured(JsonConvert.SerializeObject(apiResponse));
				return;
			}

			EndPuzzleActivityPayload payload = apiResponse.m_payload;

			string continueUrl = string.Empty;
			if (payload.activityInfo != null && payload.activityInfo.ContainsKey(payload.nextCidInBlock))
			{
				continueUrl = payload.activityInfo[payload.nextCidInBlock].m_url;
				if (!continueUrl.Contains("bid") && m_navigationParameters.ContainsKey("bid"))
				{
					continueUrl = continueUrl + "&bid=" + m_navigationParameters["bid"];
				}
			}
			else if (payload.activityInfo != null && payload.activityInfo.ContainsKey(payload.nextMemberLessonActivityId))
			{
				continueUrl = payload.activityInfo[payload.nextMemberLessonActivityId].m_url;
			}

			string cid = "0";
			if (m_navigationParameters.ContainsKey("cid"))
			{
				cid = m_navigationParameters["cid"];
				if (cid.Contains(","))
				{
					cid = cid.Substring(0, cid.IndexOf(","));
				}
			}

			TicketMachineData data = new TicketMachineData();
			data.numberOfTickets = payload.points;
			data.totalNumOfTickets = payload.total_points;
			CYDAVIK.DalneTia.UserData.UserDataManager.instance.SetPoints(payload.total_points);
			data.continueImg = string.Empty;
			data.continueSound = string.Empty;
			data.continueUrl = continueUrl;
			data.currentCid = int.Parse(cid);
			data.activityType = payload.meta_type;
			data.moreImage = "puzzles";
			data.moreSound = string.Empty;
			data.moreText = "More " + payload.meta_type;
			data.moreType = "Puzzles";
			data.moreUrl = string.Empty;
			data.parameters = m_navigationParameters;
			data.activityCompleted = true;

			StartCoroutine(CallTicketMachine(data));
		}

		private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
		{
			yield return new WaitForEndOfFrame();
			Transmitter.instance.Send(new TicketMachineDataSC(ticketMachineData));
		}

		protected virtual void OnActivityStart(Dictionary<string, string> args, Dictionary<string, string> analyticsDict = null)
		{
			m_navigationParameters = args;
		}

		protected virtual void OnActivityEnd()
		{
			if (m_toolBox != null)
			{
				m_toolBox.BlockToolboxFromInput();
			}
		}

		protected virtual void OnCompletionAudioEnd(string id)
		{
		}

		protected virtual void SwitchLevel(int newLevel)
		{
			m_currentLevel = newLevel;
		}

		protected virtual void FindBoard()
		{
			GameObject go = GameObject.Find(Board.CONTAINER_NAME);
			m_board = go != null ? go.GetComponent<Board>() : null;
		}

		protected virtual void OnLevelConfirm(int level)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			m_currentLevel = level;

			if (m_isCompletionAudioLoaded)
			{
				UnityAudioPlayerController.instance.StopSound(m_puzzleCompletedSound);
			}
		}

		protected virtual void SetupLevel(int level, bool hideLevelselector = false)
		{
			m_piecesPlaced = 0;
			m_currentLevel = level;

			m_toolBox.headerButton.SetText(level.ToString());

			if (m_board == null)
			{
				FindBoard();
			}

			m_board.ClearPieces();
			m_board.SetLevel(level);

			if (hideLevelselector && m_levelSelector != null)
			{
				m_levelSelector.RequestHide();
			}
		}

		protected virtual void CreatePieces()
		{
		}

		protected virtual void OnHintButtonClick()
		{
		}

		protected virtual void OnListenButtonClick()
		{
		}

		public virtual void OnDestroy()
		{
			m_bgMusic = null;
			if (UnityAudioPlayerController.instance != null)
			{
				UnityAudioPlayerController.instance.ReleaseByTag(SOUND_TAG);
			}
		}
	}
}
