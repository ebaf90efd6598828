using System.Collections.Generic;

namespace CYDAVIK.UnityAudio.V1
{
	/// <summary>
	/// Rules the audio controller applies when a sound is played: which groups keep it from playing,
	/// which groups it stops, how loud it is next to the groups already playing and whether it loops.
	/// </summary>
	public abstract class BaseAudioRules
	{
		/// <summary>
		/// Name of the rule set; the controller only switches rules when the name differs.
		/// </summary>
		public virtual string RulesNames
		{
			get { return GetType().Name; }
		}

		protected abstract float GetReducedAudio(AudioGroupType groupType);

		internal abstract bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList);

		internal abstract List<AudioGroupType> GetStoppedGroups(AudioGroupType type);

		internal abstract float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup);

		internal abstract bool GetIsLooped(AudioGroupType type);
	}
}
