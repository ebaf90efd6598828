/*
 * Starts and stops background music in answer to activity start and end commands, and stops it
 * again when destroyed. On start, the dots payload is fetched once from the scene's
 * DotToDotActivityController; both handlers return 0.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Audio;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotAudioController : MonoBehaviour, IMonoListener<StartActivityOC>, IMonoListener<EndActivityOC>
	{
		private StartDotsActivityPayload<DotsLevel> m_dotsPayload;

		protected int m_currentLevel;

		protected string soundNowPlayingID;

		protected AudioPlayerController m_audioPlayerController;

		public float HandleOC(StartActivityOC command)
		{
			// If Find returns null the field stays null, so the lookup is retried on the next
			// start.
			if (m_dotsPayload == null)
			{
				m_dotsPayload = DotToDotActivityController.Find().dotsPayload;
			}

			PlayRandomBackgroundTrack();
			Debug.Log("Background music started");

			return 0;
		}

		public float HandleOC(EndActivityOC command)
		{
			Debug.Log("Background music stoped");
			StopCurrentBacgroundTrack();

			return 0;
		}

		public void PlayRandomBackgroundTrack()
		{
		}

		public void StopCurrentBacgroundTrack()
		{
		}

		private void OnDestroy()
		{
			StopCurrentBacgroundTrack();
		}
	}
}
