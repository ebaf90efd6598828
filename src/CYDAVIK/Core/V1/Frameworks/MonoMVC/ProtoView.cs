/*
 * Tags a GameObject with the integer key ProtoViewFactory indexes it by.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
	public class ProtoView : MonoBehaviour
	{
		public int protoId;
	}
}
