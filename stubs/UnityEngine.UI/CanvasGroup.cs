/*
 * Stand-in for Unity's CanvasGroup (namespace UnityEngine), written from the app's callers: alpha,
 * interactable, blocksRaycasts, ignoreParentGroups. Selectables below a non-interactable group are
 * not interactable, and graphics below a group that does not block raycasts are not hit.
 */
namespace UnityEngine
{
	public sealed partial class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_BlocksRaycasts = true;
		[SerializeField]
		private bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}

		public bool ignoreParentGroups
		{
			get { return m_IgnoreParentGroups; }
			set { m_IgnoreParentGroups = value; }
		}

		/// Whether the enabled groups from t up to the first group that ignores its parents allow interaction / raycast hits.
		internal static bool Allows(Transform t, bool interaction)
		{
			while (t != null)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group == null || !group.enabled)
					{
						continue;
					}
					if (interaction ? !group.interactable : !group.blocksRaycasts)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						return true;
					}
				}
				t = t.parent;
			}
			return true;
		}
	}
}
