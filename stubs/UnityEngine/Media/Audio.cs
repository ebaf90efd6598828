// Stand-in for UnityEngine audio (Unity engine): AudioClip, AudioSource, AudioListener, Microphone, their enums, and
// UnityEngine.Audio.AudioMixer/AudioMixerGroup. No sound is made headless. An AudioSource keeps play state and
// position against the audio clock (Time.unscaledTime, stopped while AudioListener.pause is set) and stops when its
// position passes the clip's length. Downloaded audio: WAV is decoded; MP3 gets its real length from its frame
// headers (samples left silent). Blank placeholder: `new AudioClip()` is a silent clip of 1 s (44100 Hz, mono).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN = 0,
		ACC = 1,
		AIFF = 2,
		IT = 10,
		MOD = 12,
		MPEG = 13,
		OGGVORBIS = 14,
		S3M = 17,
		WAV = 20,
		XM = 21,
		XMA = 22,
		VAG = 23,
		AUDIOQUEUE = 24,
	}

	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3,
	}

	public partial class AudioClip : Object
	{
		private float[] m_data;

		/// <summary>A blank placeholder: silent, 1 s, 44100 Hz, mono.</summary>
		public AudioClip()
			: this("", 44100, 1, 44100)
		{
		}

		internal AudioClip(string name, int lengthSamples, int channels, int frequency)
		{
			this.name = name ?? "";
			samples = Math.Max(0, lengthSamples);
			this.channels = Math.Max(1, channels);
			this.frequency = Math.Max(1, frequency);
			loadState = AudioDataLoadState.Loaded;
		}

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public AudioDataLoadState loadState { get; private set; }

		public float length
		{
			get { return (float)samples / frequency; }
		}

		private float[] Data
		{
			get
			{
				if (m_data == null)
				{
					m_data = new float[samples * channels];
				}
				return m_data;
			}
		}

		/// <summary>Copies samples (interleaved by channel) from offsetSamples, wrapping round at the clip's end as Unity does.</summary>
		public bool GetData(float[] data, int offsetSamples)
		{
			float[] src = Data;
			if (src.Length == 0)
			{
				return false;
			}
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = src[(start + i) % src.Length];
			}
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			float[] dst = Data;
			if (dst.Length == 0)
			{
				return false;
			}
			int start = offsetSamples * channels;
			for (int i = 0; i < data.Length; i++)
			{
				dst[(start + i) % dst.Length] = data[i];
			}
			return true;
		}

		/// <summary>A clip from downloaded bytes: WAV decoded, MP3 measured by its frames; anything else fails to load.</summary>
		internal static AudioClip FromBytes(string name, byte[] bytes, AudioType type)
		{
			AudioClip clip = new AudioClip(name, 0, 1, 44100);
			clip.Fill(bytes, type);
			return clip;
		}

		/// <summary>A clip whose data is still downloading (Fill completes it).</summary>
		internal static AudioClip Loading(string name)
		{
			AudioClip clip = new AudioClip(name, 0, 1, 44100);
			clip.loadState = AudioDataLoadState.Loading;
			return clip;
		}

		internal void Fill(byte[] bytes, AudioType type)
		{
			AudioClip decoded = TryWav(name, bytes) ?? TryMp3(name, bytes);
			if (decoded == null)
			{
				loadState = AudioDataLoadState.Failed;
				return;
			}
			samples = decoded.samples;
			channels = decoded.channels;
			frequency = decoded.frequency;
			m_data = decoded.m_data;
			loadState = AudioDataLoadState.Loaded;
		}

		private static AudioClip TryWav(string name, byte[] b)
		{
			if (b == null || b.Length < 44 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
			{
				return null;
			}
			int pos = 12;
			int format = 0, channels = 0, rate = 0, bits = 0;
			while (pos + 8 <= b.Length)
			{
				string id = Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				int body = pos + 8;
				if (id == "fmt " && body + 16 <= b.Length)
				{
					format = BitConverter.ToInt16(b, body);
					channels = BitConverter.ToInt16(b, body + 2);
					rate = BitConverter.ToInt32(b, body + 4);
					bits = BitConverter.ToInt16(b, body + 14);
				}
				else if (id == "data" && channels > 0 && bits > 0)
				{
					size = Math.Min(size, b.Length - body);
					int bytesPerSample = bits / 8;
					int count = size / bytesPerSample;
					float[] data = new float[count - count % channels];
					for (int i = 0; i < data.Length; i++)
					{
						int o = body + i * bytesPerSample;
						if (format == 3 && bits == 32)
						{
							data[i] = BitConverter.ToSingle(b, o);
						}
						else if (bits == 8)
						{
							data[i] = (b[o] - 128) / 128f;
						}
						else if (bits == 16)
						{
							data[i] = BitConverter.ToInt16(b, o) / 32768f;
						}
						else if (bits == 24)
						{
							data[i] = ((b[o] << 8 | b[o + 1] << 16 | b[o + 2] << 24) >> 8) / 8388608f;
						}
						else if (bits == 32)
						{
							data[i] = BitConverter.ToInt32(b, o) / 2147483648f;
						}
					}
					AudioClip clip = new AudioClip(name, data.Length / channels, channels, rate);
					clip.m_data = data;
					return clip;
				}
				pos = body + size + (size & 1);
			}
			return null;
		}

		private static readonly int[,] s_mp3Bitrates =
		{
			{ 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
			{ 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
			{ 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
			{ 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
			{ 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 },
		};

		private static readonly int[] s_mp3Rates = { 44100, 48000, 32000 };

		/// <summary>Walks MPEG audio frame headers to find the sample count (skipping an ID3v2 tag).</summary>
		private static AudioClip TryMp3(string name, byte[] b)
		{
			if (b == null || b.Length < 4)
			{
				return null;
			}
			int pos = 0;
			if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
			{
				pos = 10 + ((b[6] & 0x7f) << 21 | (b[7] & 0x7f) << 14 | (b[8] & 0x7f) << 7 | (b[9] & 0x7f));
			}
			long totalSamples = 0;
			int rate = 0, channels = 1, frames = 0;
			while (pos + 4 <= b.Length)
			{
				if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0)
				{
					if (frames > 0)
					{
						break;
					}
					pos++;
					continue;
				}
				int version = (b[pos + 1] >> 3) & 3;
				int layer = (b[pos + 1] >> 1) & 3;
				int bitrateIndex = b[pos + 2] >> 4;
				int rateIndex = (b[pos + 2] >> 2) & 3;
				int padding = (b[pos + 2] >> 1) & 1;
				if (version == 1 || layer == 0 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3)
				{
					if (frames > 0)
					{
						break;
					}
					pos++;
					continue;
				}
				bool mpeg1 = version == 3;
				int sampleRate = s_mp3Rates[rateIndex] >> (version == 3 ? 0 : version == 2 ? 1 : 2);
				int table = mpeg1 ? (layer == 3 ? 0 : layer == 2 ? 1 : 2) : (layer == 3 ? 3 : 4);
				int bitrate = s_mp3Bitrates[table, bitrateIndex] * 1000;
				int samplesPerFrame = layer == 3 ? 384 : layer == 2 ? 1152 : mpeg1 ? 1152 : 576;
				int frameLength = layer == 3 ? (12 * bitrate / sampleRate + padding) * 4 : samplesPerFrame / 8 * bitrate / sampleRate + padding;
				if (frameLength <= 4)
				{
					break;
				}
				rate = sampleRate;
				channels = (b[pos + 3] >> 6) == 3 ? 1 : 2;
				totalSamples += samplesPerFrame;
				frames++;
				pos += frameLength;
			}
			if (frames < 2 || rate == 0)
			{
				return null;
			}
			return new AudioClip(name, (int)totalSamples, channels, rate);
		}
	}

	public partial class AudioListener : Behaviour
	{
		private static bool s_pause;
		private static float s_pausedAt;
		private static float s_pausedTotal;

		/// <summary>While set, the audio clock (and so every AudioSource) stands still.</summary>
		public static bool pause
		{
			get { return s_pause; }
			set
			{
				if (value == s_pause)
				{
					return;
				}
				if (value)
				{
					s_pausedAt = Time.unscaledTime;
				}
				else
				{
					s_pausedTotal += Time.unscaledTime - s_pausedAt;
				}
				s_pause = value;
			}
		}

		/// <summary>Seconds of audio time: the unscaled game clock less the time spent paused.</summary>
		internal static float Clock
		{
			get { return (s_pause ? s_pausedAt : Time.unscaledTime) - s_pausedTotal; }
		}
	}

	public partial class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private bool m_playing;
		private bool m_paused;
		private float m_position;
		private float m_anchor;
		private readonly List<float> m_oneShotEnds = new List<float>();

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		public AudioClip clip
		{
			get { return m_clip; }
			set
			{
				if (!ReferenceEquals(m_clip, value))
				{
					Stop();
				}
				m_clip = value;
			}
		}

		/// <summary>Position in seconds, advancing with the audio clock while playing.</summary>
		private float Position
		{
			get
			{
				if (!m_playing || m_clip == null)
				{
					return 0f;
				}
				float pos = m_position;
				if (!m_paused)
				{
					pos += (AudioListener.Clock - m_anchor) * Math.Abs(pitch);
				}
				float len = m_clip.length;
				if (loop && len > 0f)
				{
					return pos % len;
				}
				if (pos >= len)
				{
					m_playing = false;
					m_paused = false;
					m_position = 0f;
					return 0f;
				}
				return pos;
			}
		}

		private void SetPosition(float seconds)
		{
			m_position = seconds;
			m_anchor = AudioListener.Clock;
		}

		public float time
		{
			get { return Position; }
			set
			{
				float len = m_clip != null ? m_clip.length : 0f;
				float t = Math.Max(0f, len > 0f ? Math.Min(value, len) : 0f);
				if (m_playing)
				{
					SetPosition(t);
				}
				else
				{
					m_position = t;
				}
			}
		}

		public int timeSamples
		{
			get { return m_clip != null ? (int)(time * m_clip.frequency) : 0; }
			set { time = m_clip != null ? (float)value / m_clip.frequency : 0f; }
		}

		public bool isPlaying
		{
			get
			{
				float now = AudioListener.Clock;
				m_oneShotEnds.RemoveAll(end => end <= now);
				if (m_oneShotEnds.Count > 0)
				{
					return true;
				}
				float unused = Position;
				return m_playing && !m_paused;
			}
		}

		/// <summary>Play On Awake: a source with a clip starts when it becomes enabled and active.</summary>
		private void OnEnable()
		{
			if (playOnAwake && m_clip != null)
			{
				Play();
			}
		}

		/// <summary>A disabled source stops.</summary>
		private void OnDisable()
		{
			Stop();
		}

		public void Play()
		{
			if (m_clip == null)
			{
				return;
			}
			float start = !m_playing ? m_position : 0f;
			m_playing = true;
			m_paused = false;
			SetPosition(start);
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				return;
			}
			m_oneShotEnds.Add(AudioListener.Clock + clip.length / Math.Max(0.01f, Math.Abs(pitch)));
		}

		public void Pause()
		{
			if (m_playing && !m_paused)
			{
				float pos = Position;
				if (m_playing)
				{
					m_position = pos;
					m_paused = true;
				}
			}
		}

		public void UnPause()
		{
			if (m_playing && m_paused)
			{
				m_paused = false;
				m_anchor = AudioListener.Clock;
			}
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_position = 0f;
			m_oneShotEnds.Clear();
		}
	}

	/// <summary>One stand-in microphone that records silence: Start gives a silent clip of the asked length, whose
	/// recording position runs on with the audio clock until the length is reached or End is called.</summary>
	public static partial class Microphone
	{
		public const string DeviceName = "Stand-in microphone";

		private static AudioClip s_clip;
		private static float s_startedAt;
		private static bool s_recording;

		public static string[] devices
		{
			get { return new[] { DeviceName }; }
		}

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (deviceName != null && deviceName != DeviceName && deviceName != "")
			{
				Debug.LogError("Microphone: no recording device " + deviceName);
				return null;
			}
			s_clip = new AudioClip("Microphone", Math.Max(1, lengthSec) * Math.Max(1, frequency), 1, Math.Max(1, frequency));
			s_startedAt = AudioListener.Clock;
			s_recording = true;
			return s_clip;
		}

		public static void End(string deviceName)
		{
			s_recording = false;
		}

		public static bool IsRecording(string deviceName)
		{
			return s_recording && GetPosition(deviceName) < s_clip.samples;
		}

		/// <summary>The sample being written: the first one is in as soon as recording starts.</summary>
		public static int GetPosition(string deviceName)
		{
			if (!s_recording || s_clip == null)
			{
				return 0;
			}
			return Math.Min(s_clip.samples, 1 + (int)((AudioListener.Clock - s_startedAt) * s_clip.frequency));
		}
	}
}

namespace UnityEngine.Audio
{
	public partial class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; internal set; }
	}

	/// <summary>A mixer asset: Resources.Load reads its plain file &lt;path&gt;.json, {"groups": ["name", ...],
	/// "parameters": {"exposedName": dB, ...}}; without one, a placeholder with no groups. Exposed parameters are kept.</summary>
	public partial class AudioMixer : Object
	{
		private readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
		private readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

		static AudioMixer()
		{
			UnityEngine.StandIn.Player.RegisterAssetFactory(typeof(AudioMixer), FromFile);
		}

		private static Object FromFile(string path)
		{
			AudioMixer mixer = new AudioMixer();
			string file = Resources.FindFile(path, new[] { ".json" });
			if (file == null)
			{
				return mixer;
			}
			Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
			foreach (Newtonsoft.Json.Linq.JToken group in data["groups"] ?? new Newtonsoft.Json.Linq.JArray())
			{
				mixer.m_groups.Add(new AudioMixerGroup { name = (string)group, audioMixer = mixer });
			}
			foreach (Newtonsoft.Json.Linq.JProperty parameter in (data["parameters"] as Newtonsoft.Json.Linq.JObject ?? new Newtonsoft.Json.Linq.JObject()).Properties())
			{
				mixer.m_parameters[parameter.Name] = (float)parameter.Value;
			}
			return mixer;
		}

		public bool SetFloat(string name, float value)
		{
			m_parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			return m_parameters.TryGetValue(name, out value);
		}

		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return m_groups.FindAll(g => g.name.IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
		}
	}
}
