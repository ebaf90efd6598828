/*
 * Extension methods on UnityAudioPlayerController that look up one sound by its unique id with
 * GetSound2D, then read or change that sound. An unknown id never throws: queries return false or
 * -1, and commands do nothing. So a false result alone cannot tell a missing sound from one that
 * exists but is not playing, paused or muted.
 */
using CYDAVIK.DalneTia.Webview;
using UnityEngine;

namespace CYDAVIK.UnityAudio.V1
{ 
	public static class UnityAudioPlayerExtensions
	{
		public static bool HasTag(this UnityAudioPlayerController uapc, string uniqueId, string tag)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.HasTag(tag);
			}

			return false; 
		}

		public static float GetTimeDuration(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.duration;
			}

			// -1 marks an unknown id; the sample-time, sampling-rate and seconds getters below use
			// the same value.
			return -1f;
		}


		public static float GetTimeAsSamples(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.timeAsSample;
			}

			return -1f;
		}

		public static float GetSamplingRate(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.samplingRate;
			}

			return -1f;
		}

		public static float GetTimeAsSeconds(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.timeAsSeconds;
			}

			return -1f;
		}

		public static void SetTimeAsSeconds(this UnityAudioPlayerController uapc, string uniqueId, float time, bool forcePlay = false)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
			    // forcePlay is passed through unchanged to the sound's own position setter.
			    sound.SetCurrentPosition(time, forcePlay);
			}
		}

		public static void SetTimeAsSamples(this UnityAudioPlayerController uapc, string uniqueId, int samples, bool forcePlay = false)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				sound.SetCurrentPositionAsSamples(samples, forcePlay);
			}
		}

		public static void Mute(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				Debug.Log("Muting for "+uniqueId);
				// Mute only sets volume to 0; it stores nothing about the volume the sound had
				// before.
				sound.volume = 0f;
			}
		}

		public static void Unmute(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				Debug.Log("Unmuting for "+uniqueId);
				// Unmute always sets volume to 1, not to any level the sound had before Mute.
				sound.volume = 1f;
			}
		}

		public static bool IsMute(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.isMute;
			}

			return false;
		}

		public static bool IsPlaying(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.isPlaying;
			}

			return false;
		}

		public static bool IsPaused(this UnityAudioPlayerController uapc, string uniqueId)
		{
			Sound2D sound = uapc.GetSound2D(uniqueId);
			if(sound != null)
			{
				return sound.isPaused;
			}

			return false;
		}

		public static bool IsSoundReady(this UnityAudioPlayerController uapc, string uniqueId)
		{
			// Ready means only that the controller returns a Sound2D for the id; nothing about its
			// clip is checked.
			if(uapc.GetSound2D(uniqueId) == null)
			{
				return false;
			}

			return true;
		}

		public static bool GetChannelAudioState(this UnityAudioPlayerController uapc, AudioGroupType audioGroup)
		{
			// Reads the controller's m_soundOn entry for the group directly, with no lookup guard,
			// unlike the per-sound methods above.
			return uapc.m_soundOn[audioGroup];
		}
	}
}
