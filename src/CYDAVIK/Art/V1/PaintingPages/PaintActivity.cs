/*
 * Copies the activity name, default tool, colour and fill mode, one bundle path and the background
 * image name out of a painting payload into public fields, all in the constructor.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.DalneTia.Activities.V1;
using System.Linq;
using System.IO;



namespace CYDAVIK.Art.V1.PaintingPages
{
	public class PaintActivity
	{
		public string m_paintsActivityName;
		public string m_defaultTool;
		public string m_defaultFillMode;
		public int m_defaultColor;
		public string m_backgroundImagePath;
		public string m_bundleUrl;
		public string m_fakeBundlePackageName;

		public BundledSystemContainer m_bundleSystemContainer;



		public PaintActivity( StartPaintingActivityPayload paintPayload)
		{
			m_paintsActivityName 	= paintPayload.m_engineInfo.m_activityInfo.m_name;
			m_defaultTool 			= paintPayload.m_engineInfo.m_contentInfo.m_defaultTool;
			m_defaultColor			= paintPayload.m_engineInfo.m_contentInfo.m_defaultColor;
			m_defaultFillMode 		= paintPayload.m_engineInfo.m_contentInfo.m_defaultFillMode;
			// Takes whichever bundle path the Values collection yields first; an empty collection
			// makes ElementAt(0) throw, so the payload needs at least one path.
			m_bundleUrl				= paintPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);
			// Keeps only the bare file name, so "art/bg/cat.png" becomes "cat".
			m_backgroundImagePath	= Path.GetFileNameWithoutExtension(paintPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
			m_fakeBundlePackageName = "bundle.unity3d";
		}
	}
}
