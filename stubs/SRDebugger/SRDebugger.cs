// Stand-in for SRDebugger, an in-game debug panel asset (namespaces SRDebugger, SRDebugger.Services,
// SRDebugger.Internal and its service locator SRF.Service), written from the app's calls in SROptions.cs:
// the SROptionsPropertyChanged delegate and SRServiceManager.GetService<IDebugService>().DestroyDebugPanel().
// There is no panel headless: the debug service only records whether the panel was asked to go away.
// SROptions.cs imports SRDebugger.Internal without using anything from it; it is declared here, empty.
using System;
using System.Collections.Generic;
using SRDebugger.Services;

namespace SRDebugger
{
	public delegate void SROptionsPropertyChanged(object sender, string propertyName);
}

namespace SRDebugger.Internal
{
}

namespace SRDebugger.Services
{
	public interface IDebugService
	{
		void DestroyDebugPanel();
	}

	/// <summary>The debug service; no panel is ever built headless.</summary>
	internal sealed class DebugService : IDebugService
	{
		/// <summary>How many times the panel was asked to go away.</summary>
		public int DestroyCount { get; private set; }

		public void DestroyDebugPanel()
		{
			DestroyCount++;
			UnityEngine.Debug.Log("SRDebugger: debug panel destroyed (none is shown headless).");
		}
	}
}

namespace SRF.Service
{
	public static class SRServiceManager
	{
		private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>
		{
			{ typeof(IDebugService), new DebugService() }
		};

		/// <summary>The service registered for T, or null when there is none.</summary>
		public static T GetService<T>() where T : class
		{
			object service;
			return s_services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}
	}
}
