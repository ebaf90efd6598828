using UnityEngine;
using System;
using CYDAVIK.WebServices.V1;

/// <summary>
/// Plain holder for a WebSound's link, load and play flags, and callbacks, filled in by
/// WebSound.SetInfo.
/// </summary>
public class WebSoundInfo
{
	public System.Action<WebSound> OnPlayStarted;
	public System.Action<WebSound> OnLoaded;
	public System.Action<WebSound> OnLoadFailed;
	public System.Action OnPlayFinished;

	public bool isIndependant = false;
	public bool loadOnAwake = false;
	public bool playWhenLoaded = false;
	public string relativeLink;

}
