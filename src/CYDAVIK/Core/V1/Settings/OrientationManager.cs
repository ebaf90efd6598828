/*
 * Screen orientation service on the entry object. The app runs in landscape; some pages (login
 * and the parent section on phones) switch to portrait and back. Each SetOrientationTo... coroutine
 * locks auto-rotation to the wanted pair of orientations and turns the screen; asked to wait, it
 * gives the device one frame to finish turning. SetInitialOrientation restores the start state.
 */
// FarmLandingPage.cs calls it without importing this namespace.
global using OrientationManager = CYDAVIK.Core.V1.Settings.OrientationManager;

using System.Collections;
using UnityEngine;

namespace CYDAVIK.Core.V1.Settings
{
	public class OrientationManager : MonoBehaviour
	{
		public static OrientationManager Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void SetInitialOrientation()
		{
			LockLandscape();
		}

		public IEnumerator SetOrientationToLandscapeOnly(bool waitForRotation = false)
		{
			LockLandscape();

			if (waitForRotation)
			{
				yield return null;
			}
		}

		public IEnumerator SetOrientationToPortraitOnly(bool waitForRotation = false)
		{
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.orientation = ScreenOrientation.Portrait;

			if (waitForRotation)
			{
				yield return null;
			}
		}

		private void LockLandscape()
		{
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}
}
