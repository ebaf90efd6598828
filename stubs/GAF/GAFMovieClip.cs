// Stand-in for GAF (a Unity player for converted Flash animations; namespaces GAF, GAF.Core, GAF.Assets, GAF.Events,
// GAFInternal.Core), written from the app's calls: GAFMovieClip's play/pause/stop/isPlaying/setSequence/gotoAndPlay/
// gotoAndStop/duration/internalFrameNumber/currentSequence/timelineID/settings.playAutomatically/setAnimationWrapMode/
// getSharedMaterials/isLoaded and its on_stop_play event, the asset's getSequenceIDs/dropLoadedTexturesReferences.
// State and timing only, no art. A clip's sequences and timing come from its serialized fields (a view file may set
// them): m_sequenceNames (default: none listed, and then any name asked for is taken as a sequence), m_framesPerSequence
// (30) and m_fps (30); the sequences lie one after another on the timeline. Playing advances frames with Time.deltaTime;
// at a sequence's end the clip stops there (wrap mode None, the default) or starts the sequence over (Loop).
// on_stop_play is raised whenever a playing clip stops: at a sequence's end, or through stop() or gotoAndStop().
// stop() also goes back to the sequence's first frame; pause() stays on the frame and raises nothing.
// PaintingPagesDrawingController imports GAF.Events without using anything from it; it is declared here, empty.
using System;
using System.Collections.Generic;
using GAF.Assets;
using GAFInternal.Core;
using UnityEngine;

namespace GAFInternal.Core
{
	/// <summary>Any GAF clip, as on_stop_play hands it over.</summary>
	public interface IGAFMovieClip
	{
	}

	/// <summary>What a clip does at the end of a sequence: None stops there, Loop starts it over.</summary>
	public enum GAFWrapMode
	{
		None,
		Loop
	}

	/// <summary>A named run of frames on the timeline.</summary>
	public sealed class GAFSequenceData
	{
		public GAFSequenceData(string name, uint startFrame, uint endFrame)
		{
			this.name = name;
			this.startFrame = startFrame;
			this.endFrame = endFrame;
		}

		public string name { get; private set; }

		public uint startFrame { get; private set; }

		public uint endFrame { get; private set; }
	}
}

namespace GAF.Assets
{
	/// <summary>The converted animation a clip plays: here only its sequence names.</summary>
	public sealed class GAFAnimationAsset
	{
		private readonly List<string> m_sequenceNames;

		internal GAFAnimationAsset(List<string> sequenceNames)
		{
			m_sequenceNames = sequenceNames;
		}

		/// <summary>The sequence names, in timeline order ("Default" when none are listed).</summary>
		public List<string> getSequenceIDs(int timelineID)
		{
			return m_sequenceNames.Count > 0 ? new List<string>(m_sequenceNames) : new List<string> { GAF.Core.GAFMovieClip.DefaultSequenceName };
		}

		/// <summary>No textures are loaded headless.</summary>
		public void dropLoadedTexturesReferences()
		{
		}
	}
}

namespace GAF.Events
{
}

namespace GAF.Core
{
	[Serializable]
	public class GAFAnimationPlayerSettings
	{
		/// <summary>Start playing the current sequence when the clip starts.</summary>
		public bool playAutomatically = false;
	}

	public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
	{
		internal const string DefaultSequenceName = "Default";

		[SerializeField]
		private List<string> m_sequenceNames = new List<string>();

		[SerializeField]
		private int m_framesPerSequence = 30;

		[SerializeField]
		private float m_fps = 30f;

		[SerializeField]
		private GAFWrapMode m_wrapMode = GAFWrapMode.None;

		public GAFAnimationPlayerSettings settings = new GAFAnimationPlayerSettings();

		private GAFAnimationAsset m_asset;
		private int m_sequenceIndex;
		private string m_sequenceName;
		private uint m_frame;
		private float m_frameTime;
		private bool m_playing;

		public event Action<IGAFMovieClip> on_stop_play;

		public GAFAnimationAsset asset
		{
			get
			{
				if (m_asset == null)
				{
					m_asset = new GAFAnimationAsset(m_sequenceNames);
				}
				return m_asset;
			}
		}

		public int timelineID
		{
			get { return 0; }
		}

		/// <summary>Nothing to load headless.</summary>
		public bool isLoaded
		{
			get { return true; }
		}

		public GAFSequenceData currentSequence
		{
			get { return new GAFSequenceData(CurrentName, StartFrame, EndFrame); }
		}

		public uint internalFrameNumber
		{
			get { return Math.Max(m_frame, StartFrame); }
		}

		private int FramesPerSequence
		{
			get { return Math.Max(1, m_framesPerSequence); }
		}

		private string CurrentName
		{
			get
			{
				if (m_sequenceName != null)
				{
					return m_sequenceName;
				}
				return m_sequenceNames.Count > 0 ? m_sequenceNames[0] : DefaultSequenceName;
			}
		}

		private uint StartFrame
		{
			get { return (uint)(m_sequenceIndex * FramesPerSequence); }
		}

		private uint EndFrame
		{
			get { return StartFrame + (uint)FramesPerSequence - 1; }
		}

		void Start()
		{
			if (settings != null && settings.playAutomatically && !m_playing)
			{
				play();
			}
		}

		void Update()
		{
			if (!m_playing)
			{
				return;
			}

			m_frameTime += Time.deltaTime * Math.Max(0.001f, m_fps);
			while (m_playing && m_frameTime >= 1f)
			{
				m_frameTime -= 1f;
				if (m_frame < EndFrame)
				{
					m_frame++;
				}
				else if (m_wrapMode == GAFWrapMode.Loop)
				{
					m_frame = StartFrame;
				}
				else
				{
					StopPlaying();
				}
			}
		}

		public void play()
		{
			if (m_playing)
			{
				return;
			}
			if (m_frame < StartFrame || m_frame >= EndFrame)
			{
				m_frame = StartFrame;
			}
			m_frameTime = 0f;
			m_playing = true;
		}

		public void pause()
		{
			m_playing = false;
		}

		public void stop()
		{
			m_frame = StartFrame;
			StopPlaying();
		}

		public bool isPlaying()
		{
			return m_playing;
		}

		public void gotoAndPlay(uint frameNumber)
		{
			m_frame = ClampToSequence(frameNumber);
			m_frameTime = 0f;
			m_playing = true;
		}

		public void gotoAndStop(uint frameNumber)
		{
			m_frame = ClampToSequence(frameNumber);
			StopPlaying();
		}

		/// <summary>Goes to the first frame of the named sequence, and plays it when playImmediately.</summary>
		public void setSequence(string sequenceName, bool playImmediately = false)
		{
			int index = m_sequenceNames.IndexOf(sequenceName);
			if (index < 0)
			{
				if (m_sequenceNames.Count > 0 || string.IsNullOrEmpty(sequenceName))
				{
					Debug.LogWarning("GAFMovieClip " + name + ": no sequence " + sequenceName);
					return;
				}
				index = 0;
			}
			m_sequenceIndex = index;
			m_sequenceName = sequenceName;
			m_frame = StartFrame;
			m_frameTime = 0f;
			if (playImmediately)
			{
				m_playing = true;
			}
		}

		public void setAnimationWrapMode(GAFWrapMode mode)
		{
			m_wrapMode = mode;
		}

		/// <summary>Seconds the current sequence lasts.</summary>
		public float duration()
		{
			return FramesPerSequence / Math.Max(0.001f, m_fps);
		}

		/// <summary>No materials headless: an empty dictionary.</summary>
		public Dictionary<string, Material> getSharedMaterials()
		{
			return new Dictionary<string, Material>();
		}

		private uint ClampToSequence(uint frameNumber)
		{
			return Math.Min(Math.Max(frameNumber, StartFrame), EndFrame);
		}

		private void StopPlaying()
		{
			bool wasPlaying = m_playing;
			m_playing = false;
			if (wasPlaying && on_stop_play != null)
			{
				on_stop_play(this);
			}
		}
	}
}
