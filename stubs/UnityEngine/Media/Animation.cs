// Stand-in for UnityEngine.Animator, AnimatorStateInfo, Animation and AnimationClip (Unity engine animation): state
// and timing only, nothing moves. No animator controller asset exists headless, so an Animator knows only the states
// it is told of: Play(name) enters that state, and SetTrigger(name) enters the state of the trigger's name (the app
// names its triggers after their target states). A state's time runs on the game clock (Time.time); with
// no clip its length is taken as 1 s. A legacy Animation plays its clip (a clip's length comes from its plain file; a placeholder without one lasts 0 s) for the clip's length.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public partial struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_normalizedTime;

		public int fullPathHash { get { return string.IsNullOrEmpty(m_name) ? 0 : Animator.StringToHash("Base Layer." + m_name); } }
		public float normalizedTime { get { return m_normalizedTime; } }
	}

	public partial class Animator : Behaviour
	{
		private const float StateLength = 1f;

		private static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

		private string m_state = "";
		private float m_stateStart;
		private float m_stateOffset;

		/// <summary>Seconds spent in the current state.</summary>
		private float StateTime
		{
			get { return m_stateOffset + (Time.time - m_stateStart); }
		}

		/// <summary>Unity's name hash (CRC-32 of the UTF-8 name).</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			int hash = (int)~crc;
			lock (s_names)
			{
				s_names[hash] = name;
			}
			return hash;
		}

		private void Enter(string state, float normalizedTime)
		{
			m_state = state ?? "";
			StringToHash(m_state);
			StringToHash("Base Layer." + m_state);
			m_stateStart = Time.time;
			m_stateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength;
		}

		public void Play(string stateName)
		{
			Enter(stateName, 0f);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string name;
			lock (s_names)
			{
				if (!s_names.TryGetValue(stateNameHash, out name))
				{
					return;
				}
			}
			if (name.StartsWith("Base Layer.", StringComparison.Ordinal))
			{
				name = name.Substring("Base Layer.".Length);
			}
			Enter(name, normalizedTime);
		}

		public void SetTrigger(string name)
		{
			Enter(name, 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (string.IsNullOrEmpty(m_state))
			{
				return new AnimatorStateInfo();
			}
			return new AnimatorStateInfo
			{
				m_name = m_state,
				m_normalizedTime = StateTime / StateLength,
			};
		}

		/// <summary>No transitions without a controller: an empty state info.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}
	}

	/// <summary>A clip: Resources.Load reads its plain file &lt;path&gt;.json, {"length": seconds}; without one, a 0 s placeholder.</summary>
	public partial class AnimationClip : Object
	{
		public float length { get; set; }

		static AnimationClip()
		{
			UnityEngine.StandIn.Player.RegisterAssetFactory(typeof(AnimationClip), path =>
			{
				string file = Resources.FindFile(path, new[] { ".json" });
				return new AnimationClip { length = file == null ? 0f : (float)Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file))["length"] };
			});
		}
	}

	public partial class Animation : Behaviour
	{
		private AnimationClip m_playing;
		private float m_playStart;

		[SerializeField]
		private AnimationClip m_clip;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; } }

		/// <summary>The animation's clip of that name (a plain view gives an Animation at most its default clip).</summary>
		public AnimationClip GetClip(string name)
		{
			return clip != null && clip.name == name ? clip : null;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			m_playing = clip;
			m_playStart = Time.time;
			return true;
		}

		public bool isPlaying
		{
			get
			{
				if (m_playing != null && Time.time - m_playStart >= m_playing.length)
				{
					m_playing = null;
				}
				return m_playing != null;
			}
		}
	}
}
