/*
 * Stand-in for Unity's CanvasUpdateRegistry and ICanvasElement, written from the app's
 * NavigationSwipableScrollList (registers itself for a layout rebuild, checks IsRebuildingLayout and
 * gets Rebuild(CanvasUpdate) calls). Registered elements are rebuilt once a frame, after the
 * behaviours' LateUpdate, through every CanvasUpdate stage, or at once by Canvas.ForceUpdateCanvases.
 */
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5
	}

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);

		Transform transform { get; }

		void LayoutComplete();

		void GraphicUpdateComplete();

		bool IsDestroyed();
	}

	public class CanvasUpdateRegistry
	{
		private static CanvasUpdateRegistry s_Instance;

		private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
		private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();
		private bool m_PerformingLayoutUpdate;
		private bool m_PerformingGraphicUpdate;

		protected CanvasUpdateRegistry() { }

		public static CanvasUpdateRegistry instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new CanvasUpdateRegistry();
				}
				UIUpdater.Ensure();
				return s_Instance;
			}
		}

		public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element)
		{
			TryRegisterCanvasElementForLayoutRebuild(element);
		}

		public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
		{
			CanvasUpdateRegistry registry = instance;
			if (element == null || registry.m_PerformingLayoutUpdate || registry.m_LayoutRebuildQueue.Contains(element))
			{
				return false;
			}
			registry.m_LayoutRebuildQueue.Add(element);
			return true;
		}

		public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element)
		{
			CanvasUpdateRegistry registry = instance;
			if (element == null || registry.m_PerformingGraphicUpdate || registry.m_GraphicRebuildQueue.Contains(element))
			{
				return;
			}
			registry.m_GraphicRebuildQueue.Add(element);
		}

		public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
		{
			CanvasUpdateRegistry registry = instance;
			if (registry.m_PerformingLayoutUpdate || registry.m_PerformingGraphicUpdate)
			{
				return;
			}
			registry.m_LayoutRebuildQueue.Remove(element);
			registry.m_GraphicRebuildQueue.Remove(element);
		}

		public static bool IsRebuildingLayout()
		{
			return instance.m_PerformingLayoutUpdate;
		}

		public static bool IsRebuildingGraphics()
		{
			return instance.m_PerformingGraphicUpdate;
		}

		private static bool IsValid(ICanvasElement element)
		{
			return element != null && !element.IsDestroyed();
		}

		/// Runs the queued rebuilds (once a frame from the UI updater, or from Canvas.ForceUpdateCanvases).
		internal static void PerformUpdate()
		{
			CanvasUpdateRegistry registry = instance;
			if (registry.m_PerformingLayoutUpdate || registry.m_PerformingGraphicUpdate)
			{
				return;
			}
			List<ICanvasElement> layout = new List<ICanvasElement>(registry.m_LayoutRebuildQueue);
			registry.m_LayoutRebuildQueue.Clear();
			registry.m_PerformingLayoutUpdate = true;
			try
			{
				for (int stage = (int)CanvasUpdate.Prelayout; stage <= (int)CanvasUpdate.PostLayout; stage++)
				{
					foreach (ICanvasElement element in layout)
					{
						if (IsValid(element))
						{
							Run(element, (CanvasUpdate)stage);
						}
					}
				}
				foreach (ICanvasElement element in layout)
				{
					if (IsValid(element))
					{
						element.LayoutComplete();
					}
				}
			}
			finally
			{
				registry.m_PerformingLayoutUpdate = false;
			}

			List<ICanvasElement> graphics = new List<ICanvasElement>(registry.m_GraphicRebuildQueue);
			registry.m_GraphicRebuildQueue.Clear();
			registry.m_PerformingGraphicUpdate = true;
			try
			{
				for (int stage = (int)CanvasUpdate.PreRender; stage < (int)CanvasUpdate.MaxUpdateValue; stage++)
				{
					foreach (ICanvasElement element in graphics)
					{
						if (IsValid(element))
						{
							Run(element, (CanvasUpdate)stage);
						}
					}
				}
				foreach (ICanvasElement element in graphics)
				{
					if (IsValid(element))
					{
						element.GraphicUpdateComplete();
					}
				}
			}
			finally
			{
				registry.m_PerformingGraphicUpdate = false;
			}
		}

		private static void Run(ICanvasElement element, CanvasUpdate stage)
		{
			try
			{
				element.Rebuild(stage);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
