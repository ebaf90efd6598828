using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
	public class ConnectivityTests
	{
		[Fact]
		public void LosingTheConnectionOpensTheOfflinePopupAndBackOnlineTheOnlineOne()
		{
			App.Start();
			var manager = CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance;
			manager.OnConnectivityEvent("true");
			Player.Frames(2);
			var popups = App.Record<OpenPopupSC>();

			manager.OnConnectivityEvent("false");
			Player.Frames(5);
			Assert.Equal("POPUP_OFFLINE_WARNING", popups.Last().m_popup);
			Assert.Contains(WindowsManager.instance.GetComponentsInChildren<Window>(), w => w.name.StartsWith("Popup_OfflineWarning"));

			manager.OnConnectivityEvent("true");
			Player.Frames(5);
			Assert.Equal("POPUP_ONLINE_WARNING", popups.Last().m_popup);
			Assert.Contains(WindowsManager.instance.GetComponentsInChildren<Window>(), w => w.name.StartsWith("Popup_OnlineWarning"));
		}
	}
}
