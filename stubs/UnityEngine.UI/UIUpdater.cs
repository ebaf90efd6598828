/*
 * Part of the UI stand-in: the hidden per-frame driver that Unity's canvas does internally. Made on
 * first use, kept across scene loads; after the behaviours' LateUpdate it runs the canvas rebuilds
 * (CanvasUpdateRegistry).
 */
namespace UnityEngine.UI
{
	internal sealed class UIUpdater : MonoBehaviour
	{
		private static UIUpdater s_Instance;
		private static bool s_Creating;

		internal static void Ensure()
		{
			if (s_Instance != null || s_Creating)
			{
				return;
			}
			s_Creating = true;
			try
			{
				GameObject go = new GameObject("[UI Updater]");
				Object.DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<UIUpdater>();
			}
			finally
			{
				s_Creating = false;
			}
		}

		private void LateUpdate()
		{
			CanvasUpdateRegistry.PerformUpdate();
		}
	}
}
