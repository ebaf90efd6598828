using UnityEngine;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.BookPlayer.V1.Audio
{
	/// <summary>
	/// Audio info.
	/// </summary>
	public class AudioInfo
	{
        private string m_id;
        private float m_downloadedProgress;
        private bool m_loaded;

		private float m_duration  = -1;
		private float m_inverseSamplingRate;

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id 
        {
			get { return m_id; }
			set { m_id = value; }
		}

		/// <summary>
		/// Gets or sets the downloaded progress.
		/// </summary>
		/// <value>The downloaded progress.</value>
		public float DownloadedProgress {
			get { return m_downloadedProgress; }
			set { m_downloadedProgress = value; }
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		/// <value>The length.</value>
		public float Length {
			get {
				if (m_duration < 0) {
					m_duration = UnityAudioPlayerController.instance.GetTimeDuration (m_id);
					return m_duration;
				} else {
					return m_duration;
				}
			}
		}

		/// <summary>
		/// Gets or sets the time.
		/// </summary>
		/// <value>The time.</value>
		public float Time {
			get { 
				if (m_inverseSamplingRate == 0) {
					m_inverseSamplingRate = 1.0f /  UnityAudioPlayerController.instance.GetSamplingRate (m_id);
				}
				return  UnityAudioPlayerController.instance.GetTimeAsSamples (m_id) * m_inverseSamplingRate;

			}
			set {
				 UnityAudioPlayerController.instance.SetTimeAsSeconds (m_id, value, false);
			}
		}
	
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="CYDAVIK.BookPlayer.V1.Audio.AudioInfo"/> is ready to play.
		/// </summary>
		/// <value><c>true</c> if is ready to play; otherwise, <c>false</c>.</value>
		public bool IsReadyToPlay {
			get { return m_loaded; }
			set { m_loaded = value; }
		}
	}
}
