/*
 * Runs two update passes over the MonoBehaviours found in the loaded scenes. One pass runs after
 * the first resource enumeration message and the other runs after login. Each pass is a coroutine
 * with two loops: the first calls a prepare step on every component that implements the matching
 * interface, and the second waits on each index up to that component's element count. After both
 * loops it sends a finished message. The login pass is reached through a chain. A validated
 * webview with user data loads the rotation scene, and that scene's finished message loads
 * InitAfterLogin, whose completion callback starts the pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Error.V1;
using UnityEngine;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Analytics.V1;
using CYDAVIK.ResourceEnumerate;

namespace CYDAVIK.DalneTia.AppInit {
	public class ComponentUpdater : MonoBehaviour,
		ISynapseListener<ResourceEnumerateSC>,
		ISynapseListener<LogoutSC>,
		ISynapseListener<EndSessionSC>,
		ISynapseListener<UnityWebviewValidatedSC>,
		ISynapseListener<IntermediaryRotationSceneFinishedSC>
	{
		/// <summary>
		/// Set in Awake, so the most recently awakened ComponentUpdater is the one exposed.
		/// </summary>
		public static ComponentUpdater instance
		{
			get;
			private set;
		}

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// Set to true by the first resource enumeration message and never cleared here, so later
		/// messages cannot start a second server-init pass.
		/// </summary>
		private bool m_serverInitRevived;
		public void HandleSC(ResourceEnumerateSC commandUpdateAfterServerInit)
		{
			if(m_serverInitRevived)return;
			m_serverInitRevived =true;
			StartCoroutine(UpdateAllAfterServerInit());
		}
		//validate login(to app)
		private bool m_serverLoginRevived;
		/// <summary>
		/// Only a payload with user data sets the latch. A null payload sends the user back to the
		/// login page and leaves the latch clear, so a later validation can still go on.
		/// </summary>
		public void HandleSC(UnityWebviewValidatedSC command)
		{
			if(m_serverLoginRevived)return;
			if (command.userDataPayloadAfterWebview != null)
			{
				Transmitter.instance.Send(new LoadSceneSC("IntermediaryRotationScene"));
				m_serverLoginRevived = true;
			}
			else
			{
				Transmitter.instance.Send(new LoadSceneSC("LoginPage"));
			}
		}

		public void HandleSC(IntermediaryRotationSceneFinishedSC command)
		{
			// The login pass is started from the scene load's OnComplete callback rather than
			// directly here.
			Transmitter.instance.Send(new LoadSceneSC("InitAfterLogin", null, false) { OnComplete = StartUpdateAllAfterLogin });
			Debug.LogWarning("ComponentUpdater: HandleSC(IntermediaryRotationSceneFinishedSC command)");
		}

		void StartUpdateAllAfterLogin()
		{
			StartCoroutine(UpdateAllAfterLogin());
		}



		/// <summary>
		/// Clearing the latch lets the next validated webview start the login flow again.
		/// </summary>
		public void HandleSC(LogoutSC command)
		{
			m_serverLoginRevived = false;
		}

		/// <summary>
		/// Same reset as logout, so a new session can pass through validation again.
		/// </summary>
		public void HandleSC(EndSessionSC command)
		{
			m_serverLoginRevived = false;
		}

		private void OnUpdateAllComponentAfterServerInitWasFinished()
		{
			Transmitter.instance.Send(new UpdateAfterServerInitSC(true));
		}


		/// <summary>
		/// The progress bar may be absent, so it is finished only when an instance exists.
		/// </summary>
		private void OnUpdateAllComponentAfteLoginWasFinished()
		{
			if (UpdaterProgressBar.instance != null)
			{
				UpdaterProgressBar.instance.FinishAndDisable();
			}
			Transmitter.instance.Send(new UpdateAfterLoginWasFinishedSC(true));
		}

		IEnumerator UpdateAllAfterServerInit()
		{
			// Taken once, so both loops visit the same components and nothing created during the
			// pass is included.
			var allMonoBehavoir = FindObjectsOfType<MonoBehaviour>();
			var sum = 0;
			foreach (var comp in allMonoBehavoir)
			{
				if (comp is IUpdateAfterServerInit)
				{
					var updatable = (comp as IUpdateAfterServerInit);

					// The coroutine waits on what each prepare call returns before moving to the
					// next component, so components prepare one after another.
					yield return updatable.PrepareUpdateAfterServerInit();
					// If counting fails, the error is logged and tracked but the pass continues
					// with the remaining components.
					try
					{
						sum += updatable.GetUpdatedElementAfterServerInitCount();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						var msg = "error when try count part in " + comp.GetType();
						ErrorHandler.TrackError(ErrorCategory.ERROR,  "CallWhenTryCountNumberOfResToUPdateAfterLogin" , comp.GetType().Name, msg, e.StackTrace);
					}
				}
			}

			foreach (var comp in allMonoBehavoir)
			{
				if (comp is IUpdateAfterServerInit)
				{
					var updatable = (comp as IUpdateAfterServerInit);

					var count = 0;
					try
					{
						// The count is asked for again here. If this call throws, count stays 0
						// and the component is skipped. A count of 3 waits on indices 0, 1 and 2
						// in turn.
						count = updatable.GetUpdatedElementAfterServerInitCount();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					for (var i = 0; i < count; ++i)
					{
						yield return updatable.WaitForResourcesUpdateAfterServerInit(i);
					}

					// Adds one frame between components.
					yield return null;
				}
			}

			// Reports success even when some components threw while counting.
			OnUpdateAllComponentAfterServerInitWasFinished();
		}

		/// <summary>
		/// Mirrors the server-init pass with the login interface and extra warning logs. On
		/// completion it also closes the progress bar.
		/// </summary>
		public IEnumerator UpdateAllAfterLogin()
		{
			var allMonoBehavoir = FindObjectsOfType<MonoBehaviour>();
			var sum = 0;
			foreach (var comp in allMonoBehavoir)
			{
				if (comp is IUpdateAfterLogin)
				{
					Debug.LogWarning("UpdateAllAfterLogin:  comp.name = " + comp.name);
					var updatable = (comp as IUpdateAfterLogin);

					yield return updatable.PrepareUpdateAfterLogin();
					try
					{
						sum += updatable.GetUpdatedElementAfterLoginCount();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						var msg = "error when try count part in " + comp.GetType();
						ErrorHandler.TrackError(ErrorCategory.ERROR,  "CallWhenTryCountNumberOfResToUPdateAfterLogin" , comp.GetType().Name, msg, e.StackTrace);
					}
				}
			}

			foreach (var comp in allMonoBehavoir)
			{
				if (comp is IUpdateAfterLogin)
				{
					var updatable = (comp as IUpdateAfterLogin);

					var count = 0;
					try
					{
						count = updatable.GetUpdatedElementAfterLoginCount();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
					Debug.LogWarning("UpdateAllAfterLogin After:  comp.name = " + comp.name + "\nCount = " + count);
					for (var i = 0; i < count; ++i)
					{
						yield return updatable.WaitForResourcesUpdateAfterLogin(i);
					}
					yield return null;
				}
			}

			OnUpdateAllComponentAfteLoginWasFinished();
		}
	}
}
