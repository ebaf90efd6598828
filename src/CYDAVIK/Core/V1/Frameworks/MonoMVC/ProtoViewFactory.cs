/*
 * Indexes inspector-assigned ProtoView objects by protoId and hands them out through a static
 * instance. The map is built in Awake, so lookups made before that find no map.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class ProtoViewFactory : MonoBehaviour
	{
		[SerializeField]
		protected List<ProtoView> protoObjectViews;

		protected Dictionary<int, ProtoView> m_protoObjectMap;
		protected Dictionary<int, List<ProtoView>> m_protoObjectPool;

		private static ProtoViewFactory instanceV;
		public static ProtoViewFactory instance
		{
			get { return instanceV; }
			private set { instanceV = value; }
		}

		void Awake() {
			instance = this;
			Init ();
		}

		void Init() {
			m_protoObjectPool = new Dictionary<int, List<ProtoView>>();
			m_protoObjectMap = new Dictionary<int, ProtoView>();
			int index = 0;
			// Null entries are logged with their list position and skipped; index counts every
			// entry, so it matches the inspector order.
			foreach (ProtoView protoView in protoObjectViews) {
				if (protoView == null) {
					Debug.LogError ("Null ElementDetected in ProtoViewFactory index=" + index);
					index++;
					continue;
				}
				// On a repeated protoId, the first object stays mapped and the later one is only
				// logged.
				if (m_protoObjectMap.ContainsKey (protoView.protoId)) {
					Debug.LogError ("Two protoView with sane protoiId found protoId = "+protoView.protoId+" (second object will be ignored obj= " + protoView.gameObject.name + ") first is " + m_protoObjectMap[protoView.protoId].gameObject.name);
				}  else {
					m_protoObjectMap.Add (protoView.protoId, protoView);
				}
				index++;
			}
		}

		public ProtoView GetProtoById (int protoId) {
			if (m_protoObjectMap.ContainsKey(protoId)) {
				return m_protoObjectMap[protoId];
			}
			// Unknown ids log an error and return null, so callers must check the result.
			Debug.LogError ("Try to get object with protoId = "+protoId+" but object this protoId not found  in ProtoViewFactory");
			return null;
		}
	}
}
