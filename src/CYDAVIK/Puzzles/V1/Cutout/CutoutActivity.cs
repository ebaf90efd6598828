/*
 * Builds a serializable cutout puzzle activity by copying its name, background image name, first
 * bundle path and levels from the start payload's engine info into the base activity's fields.
 */
using System;
using System.IO;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Puzzles.V1.Cutout
{
    [Serializable]
    public class CutoutActivity : Activity
    {
        public CutoutActivity(StartCutoutActivityPayload<CutoutLevel> puzzlePayload)
        {
            m_puzzleName = puzzlePayload.m_engineInfo.m_activityInfo.m_name;
            m_backgroundImagePath = Path.GetFileNameWithoutExtension(puzzlePayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
            // ElementAt(0) throws when the bundle path map is empty.
            m_bundleUrl = puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ElementAt(0);
            m_levels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => k.Value as Level);
            m_numberOfLevels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.Count;
        }
    }
}
