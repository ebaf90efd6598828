/*
 * A puzzle activity: its name, picture, bundle and levels (keyed by level number).
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.Puzzles.V1
{
	[Serializable]
	public class Activity
	{
		public string m_puzzleName;
		public string m_backgroundImagePath;
		public string m_bundleUrl;
		public Dictionary<string, Level> m_levels = new Dictionary<string, Level>();
		public int m_numberOfLevels;

		public Level GetLevel(int level)
		{
			Level result = null;
			m_levels.TryGetValue(level.ToString(), out result);
			return result;
		}

		public T GetLevel<T>(int level) where T : Level
		{
			return GetLevel(level) as T;
		}
	}
}
