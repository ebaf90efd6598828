// Stand-in for UnityEngine sub-namespaces that app files import without using anything from them
// (UnityEngine.Analytics in SROptions.cs, UnityEngine.Assertions in CutoutBoard.cs and DotsActivity.cs,
// UnityEngine.Rendering in ArtActivityEndDilaog.cs), and for UnityEngine.CrashLog's CrashReporting.Init.
using System;

namespace UnityEngine.Analytics
{
}

namespace UnityEngine.Assertions
{
}

namespace UnityEngine.Rendering
{
}

namespace UnityEngine.CrashLog
{
	/// <summary>Crash reporting service: nothing to report to headless.</summary>
	public static partial class CrashReporting
	{
		public static void Init(string cloudProjectId, string appVersion, string appName)
		{
		}
	}
}
