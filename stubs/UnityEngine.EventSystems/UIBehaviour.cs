/*
 * Stand-in for Unity's UIBehaviour: the base of the UI components, giving them overridable
 * Awake/OnEnable/Start/OnDisable/OnDestroy (the app's NavigationSwipableScrollList overrides them)
 * and IsActive/IsDestroyed.
 */
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }

		protected virtual void OnEnable() { }

		protected virtual void Start() { }

		protected virtual void OnDisable() { }

		protected virtual void OnDestroy() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		public bool IsDestroyed()
		{
			return this == null;
		}

		protected UIBehaviour() { }
	}
}
