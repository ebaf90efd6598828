// Stand-in for SRDebugger, an in-game debug panel asset (namespaces SRDebugger, SRDebugger.Services,
// SRDebugger.Internal and its service locator SRF.Service), written from the app's calls in SROptions.cs:
// the SROptionsPropertyChanged delegate and SRServiceManager.GetService<IDebugService>().DestroyDebugPanel().
// What the SRDebugger.Init prefab sets up (SRDebugger.Internal.SRDebuggerInit): the panel's trigger, a button named
// SRDebuggerTrigger, and, once it is tapped, the options tab that SRDebugger builds from the app's SROptions: a button per
// public method of SROptions.Current and an input field per public string or int property it can write, each named after
// the member (the host clicks and types into them). DestroyDebugPanel closes that tab.
using System;
using System.Collections.Generic;
using System.Reflection;
using SRDebugger.Services;
using UnityEngine;
using UnityEngine.UI;

namespace SRDebugger
{
	public delegate void SROptionsPropertyChanged(object sender, string propertyName);
}

namespace SRDebugger.Internal
{
	/// <summary>The SRDebugger.Init prefab's component: kept across scenes, it holds the trigger and opens the options tab.</summary>
	public class SRDebuggerInit : MonoBehaviour
	{
		internal static SRDebuggerInit instance;

		private GameObject m_panel;

		void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			Add(transform, "SRDebuggerTrigger").AddComponent<Button>().onClick.AddListener(TogglePanel);
		}

		public void TogglePanel()
		{
			if (m_panel != null)
			{
				ClosePanel();
				return;
			}
			Type type = Type.GetType("SROptions");
			object options = type.GetProperty("Current", BindingFlags.Public | BindingFlags.Static).GetValue(null);
			m_panel = Add(transform, "SRDebuggerPanel");
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (!method.IsSpecialName && method.GetParameters().Length == 0)
				{
					MethodInfo m = method;
					Add(m_panel.transform, m.Name).AddComponent<Button>().onClick.AddListener(() => m.Invoke(options, null));
				}
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.CanWrite && (property.PropertyType == typeof(string) || property.PropertyType == typeof(int)))
				{
					PropertyInfo p = property;
					InputField field = Add(m_panel.transform, p.Name).AddComponent<InputField>();
					field.text = Convert.ToString(p.GetValue(options));
					field.onEndEdit.AddListener(text => p.SetValue(options, p.PropertyType == typeof(int) ? (object)int.Parse(text) : text));
				}
			}
		}

		internal void ClosePanel()
		{
			Destroy(m_panel);
			m_panel = null;
		}

		private static GameObject Add(Transform parent, string name)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent, false);
			go.AddComponent<Image>();
			return go;
		}
	}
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
			if (SRDebugger.Internal.SRDebuggerInit.instance != null)
			{
				SRDebugger.Internal.SRDebuggerInit.instance.ClosePanel();
			}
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
