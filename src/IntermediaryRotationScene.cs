/*
 * Forces landscape-only orientation on entry, waits another 0.1 seconds, then sends the finished
 * message, which ComponentUpdater answers by loading the post-login init scene.
 */
using System.Collections;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;

public class IntermediaryRotationSceneFinishedSC : SynapseCommand {}

public class IntermediaryRotationScene : MonoBehaviour
{
	private void Awake()
	{
		StartCoroutine(DoRotatesThenNavigate());
	}

	IEnumerator DoRotatesThenNavigate()
	{
		var wait = new WaitForSeconds(0.1f);
		yield return  StartCoroutine(OrientationManager.Instance.SetOrientationToLandscapeOnly(true));
		yield return wait;

		Transmitter.instance.Send(new IntermediaryRotationSceneFinishedSC());
	}
}
