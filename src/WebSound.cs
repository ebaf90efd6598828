/*
 * Loads an audio clip from a relative link through WebServicesWrapper and plays it through
 * AudioPlayerController. SetInfo must be called first to store the link, flags and callbacks.
 * CanPlaySound acts as a gate: it starts or schedules the load when needed and blocks a replay
 * while the previous clip is still running. OnSoundLoaded stores the clip and plays it when
 * playWhenLoaded is set.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using CYDAVIK.WebServices.V1;

public class WebSound
{	
	public WebSound(){}

	WebSoundInfo webSoundInfo
	{
		get;set;
	}
	
	bool isRequestSent
	{
		get;set;
	}

	bool isSoundLoaded
	{
		get;set;
	}

	/// <summary>
	/// Starts at -1 so the first CanPlaySound check never blocks. PlaySound later sets it to the
	/// time the clip ends.
	/// </summary>
	float timeWhenFinished = -1;

	AudioClip m_audioClip;

	public void SetInfo(string relativeLink,
	                           bool loadOnAwake = true,bool playWhenLoaded =true,bool isIndependant=false,
	                           System.Action<WebSound> OnPlayStarted=null,
	                           System.Action<WebSound> OnLoaded=null,
	                           System.Action<WebSound> OnLoadFailed=null,
	                           System.Action OnPlayFinished=null)
	{
		webSoundInfo = new WebSoundInfo();
		webSoundInfo.isIndependant = isIndependant;
		webSoundInfo.loadOnAwake = loadOnAwake;
		webSoundInfo.playWhenLoaded = playWhenLoaded;
		webSoundInfo.relativeLink = relativeLink;
		webSoundInfo.OnPlayStarted = OnPlayStarted;
		webSoundInfo.OnLoaded = OnLoaded;
		webSoundInfo.OnLoadFailed = OnLoadFailed;
		webSoundInfo.OnPlayFinished = OnPlayFinished;
	}
	
	
	public void LoadSound()
	{
		if(webSoundInfo!=null)
		{
			isRequestSent = true;
			// The load is asynchronous, and OnSoundLoaded receives the result.
			WebServicesWrapper.instance.GetAsset(new LoadWebAssetRequest<AudioClip>()
            {
                m_url = webSoundInfo.relativeLink,
                m_callback = OnSoundLoaded
            });
        }else{
			Debug.LogError("WebSoundInfo = null");
		}
	}
	
	void OnSoundLoaded(bool success,AudioClip clip,LoadWebAssetRequest<AudioClip> request)
    {
		// A failed request and a null clip are handled the same way.
		if(!success || clip == null)
		{
			OnSoundLoadFailed("request failed");
			return;
		}
		if(webSoundInfo.OnLoaded!=null)
		{
			webSoundInfo.OnLoaded(this);
		}
        m_audioClip = clip;
        if(webSoundInfo.playWhenLoaded)
		{
			PlaySound();
		}

		isSoundLoaded = true;
    }


	void OnSoundLoadFailed(string msg)
	{
		if(webSoundInfo.OnLoadFailed!=null)
		{
			webSoundInfo.OnLoadFailed(this);
		}
		
		Debug.LogError("SOund not found relativeLink = "+webSoundInfo.relativeLink+"  msg = "+msg);
	}

	public bool CanPlaySound()
	{
		// Blocks replays until the clip's length has passed. For example, a 3-second clip started
		// at Time.time 10 blocks calls until 13.
		if(Time.time < timeWhenFinished)
        {
            Debug.LogWarning("StartPlaySound twice is not allowed!");
            return false;
        }


		if(webSoundInfo==null)
		{
			Debug.LogError("WebSoundInfo=null");
			return false;
		}

		if(!isRequestSent)
		{
			// Loading is started with playWhenLoaded forced on, so the sound plays when it arrives
			// and this call returns false.
			webSoundInfo.loadOnAwake = true;
			webSoundInfo.playWhenLoaded = true;
			LoadSound();
			return false;
		}


		if(!isSoundLoaded)
		{
			// The request is already pending, so the flag makes OnSoundLoaded play the clip when
			// it arrives.
			webSoundInfo.playWhenLoaded = true;
			return false;
		}

		return true;
	}

	public void PlaySound(AudioClip clip = null)
	{
		if(clip != null)
		{
			m_audioClip = clip;
		}

		// Uses the clip's full length, so the timing does not account for pitch or a stopped clip.
		timeWhenFinished = Time.time + m_audioClip.length;
		
		if(webSoundInfo.isIndependant)
		{
			// The isIndependant flag chooses between the two AudioPlayerController playback
			// methods, and both receive OnPlayFinished.
			CYDAVIK.Core.V1.Audio.AudioPlayerController.instance.PlayIndependantSound(m_audioClip, webSoundInfo.OnPlayFinished);
		}else{
			CYDAVIK.Core.V1.Audio.AudioPlayerController.instance.PlayDependantSound(m_audioClip, webSoundInfo.OnPlayFinished);
		}

		if(webSoundInfo.OnPlayStarted!=null)
		{
			webSoundInfo.OnPlayStarted(this);
		}
	}

}
