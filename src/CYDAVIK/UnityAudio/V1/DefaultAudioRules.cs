using System.Collections.Generic;

namespace CYDAVIK.UnityAudio.V1
{
	/// <summary>
	/// Audio rules of the native scenes: background music loops and is turned down while
	/// content or video audio plays; nothing is prevented or stopped.
	/// </summary>
	public class DefaultAudioRules : BaseAudioRules
	{
		public const float DEFAULT_REDUCED_VOLUME = 0.5f;
		public const float DEFAULT_VOLUME = 1f;

		private Dictionary<AudioGroupType, List<AudioGroupType>> m_volumeReducedBy;
		private Dictionary<AudioGroupType, bool> m_loops;

		public DefaultAudioRules()
		{
			m_loops = new Dictionary<AudioGroupType, bool>();
			m_loops.Add(AudioGroupType.BACKGROUND_AUDIO, true);

			m_volumeReducedBy = new Dictionary<AudioGroupType, List<AudioGroupType>>();
			m_volumeReducedBy.Add(AudioGroupType.BACKGROUND_AUDIO, new List<AudioGroupType> { AudioGroupType.CONTENT_AUDIO, AudioGroupType.VIDEO_AUDIO });
		}

		protected override float GetReducedAudio(AudioGroupType groupType)
		{
			return m_volumeReducedBy.ContainsKey(groupType) ? DEFAULT_REDUCED_VOLUME : DEFAULT_VOLUME;
		}

		internal override bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList)
		{
			preventByList = null;
			return false;
		}

		internal override List<AudioGroupType> GetStoppedGroups(AudioGroupType type)
		{
			return null;
		}

		internal override float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup)
		{
			List<AudioGroupType> reducedBy;
			if (currentAudioGroups != null && m_volumeReducedBy.TryGetValue(audioGroup, out reducedBy))
			{
				foreach (AudioGroupType playing in currentAudioGroups)
				{
					if (reducedBy.Contains(playing))
					{
						return GetReducedAudio(audioGroup);
					}
				}
			}
			return DEFAULT_VOLUME;
		}

		internal override bool GetIsLooped(AudioGroupType type)
		{
			return m_loops.ContainsKey(type) ? m_loops[type] : false;
		}
	}
}
