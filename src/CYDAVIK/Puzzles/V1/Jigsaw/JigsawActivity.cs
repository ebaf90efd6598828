using System;
using System.IO;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
	/// <summary>A jigsaw activity, from the activity's bundle or from a picture of the user's art.</summary>
	[Serializable]
	public class JigsawActivity : Activity
	{
		private string m_cid;

		public string cid
		{
			get { return m_cid; }
		}

		public int numberOfLevels
		{
			get { return m_numberOfLevels; }
		}

		public JigsawActivity(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload, string bundleKey, bool fromBundle)
		{
			m_cid = bundleKey;
			m_puzzleName = puzzlePayload.m_engineInfo.m_activityInfo != null ? puzzlePayload.m_engineInfo.m_activityInfo.m_name : string.Empty;
			m_backgroundImagePath = puzzlePayload.m_engineInfo.m_contentInfo.m_backgroundImagePath;
			m_bundleUrl = string.Empty;
			if (fromBundle)
			{
				// bundle assets are named by file name only
				m_backgroundImagePath = Path.GetFileNameWithoutExtension(m_backgroundImagePath);
				string bundleUrl;
				if (puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths != null && puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.TryGetValue(bundleKey, out bundleUrl))
				{
					m_bundleUrl = bundleUrl;
				}
			}
			m_levels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => k.Value as Level);
			m_numberOfLevels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.Count;
		}
	}
}
