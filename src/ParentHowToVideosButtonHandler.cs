/*
 * Drives a how-to video tile button, registered under HowToVideosButton. Its page, video URL,
 * image URL and title come either from SetParams or from HandleParameters. SetParams needs all
 * five of its values and builds an FAQ analytics label; HandleParameters reads a dynamic parameter
 * map and an optional click label. Both paths download the thumbnail from the CDN. A click logs
 * the analytics label, plays tap audio, asks for the page to load and passes the video to the
 * player page's static instance.
 */
using CYDAVIK.UI.V1;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.ParentDashboard.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using UnityEngine.UI;

[ButtonHandlerClass("HowToVideosButton")]
public class ParentHowToVideosButtonHandler : ButtonWithParametersHandler
{
	public const string PAGE_NAME_PARAM_KEY = "page_name";	
	public const string VIDEO_PARAM_KEY = "video_url";
	public const string IMAGE_PARAM_KEY = "image_url";
    public const string TITLE_PARAM_KEY = "video_title";
    private const string ANALYTICS_CLICK_KEY = "analytics_click";

    public const string IMAGE_OBJ_NAME = "ImageBG";

    string m_analyticsHowTo = string.Empty;
    string m_analyticsFAQ = string.Empty;
    string m_videoTitle = string.Empty;

    [SerializeField] protected string m_pageName = string.Empty;
	[SerializeField] protected string m_videoUrl = string.Empty;
	[SerializeField] protected string m_imageUrl = string.Empty;

    public void SetParams(string p_pageName, string p_videoUrl, string p_imageUrl, string p_faqId, string p_videoTitle)
    {
        // Any null or empty argument rejects the whole call, so nothing is stored and no image is
        // requested. Example: faq id 12 and title Reset Password give a label ending in native faq
        // 12:native play reset password.
        if (!string.IsNullOrEmpty(p_pageName) && !string.IsNullOrEmpty(p_videoUrl) && !string.IsNullOrEmpty(p_imageUrl) && !string.IsNullOrEmpty(p_faqId) && !string.IsNullOrEmpty(p_videoTitle))
        {
            m_videoTitle = p_videoTitle;
            m_pageName = p_pageName;
		    m_videoUrl = p_videoUrl;
		    m_imageUrl = p_imageUrl;
            m_analyticsFAQ = "native parents:native customer support:native faqs:native faq " + p_faqId +
                ":native play " + p_videoTitle.ToLower();
            DownloadThumbImage(m_imageUrl, OnImageDownloaded);
        }
        else
        {
            Debug.LogError("Null or empty values passed to ParentHowToVideosButtonHandler.SetParams()");
        }
    }

	public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
	{
		base.HandleParameters(dynamic_parameters);
        if (dynamic_parameters != null)
        {
            TryExtractString(dynamic_parameters, PAGE_NAME_PARAM_KEY, ref m_pageName);
            TryExtractString(dynamic_parameters, VIDEO_PARAM_KEY, ref m_videoUrl);
            TryExtractString(dynamic_parameters, IMAGE_PARAM_KEY, ref m_imageUrl);
            TryExtractString(dynamic_parameters, TITLE_PARAM_KEY, ref m_videoTitle);
            TryExtractString(dynamic_parameters, ANALYTICS_CLICK_KEY, ref m_analyticsHowTo);
            
            DownloadThumbImage(m_imageUrl, OnImageDownloaded);
        }
    }

    /// <summary>
    /// imagePath is relative and is appended to the CDN root URL; the callback receives success,
    /// the sprite and the request.
    /// </summary>
    void DownloadThumbImage(string imagePath, System.Action<bool, Sprite, LoadWebAssetRequest<Sprite>> onDownloadCallback)
    {
        LoadWebAssetRequest<Sprite> imageAssetRequest = new LoadWebAssetRequest<Sprite>();
        imageAssetRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnRootUrl) + imagePath;
        imageAssetRequest.m_callback = onDownloadCallback;
        WebServicesWrapper.instance.GetAsset<Sprite>(imageAssetRequest);
    }

    void OnImageDownloaded(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
    {
        if(isSuccess)
        {
            // GetComponentsInChildren includes this object but only active children; every one
            // named ImageBG gets the sprite, so inactive image objects are skipped.
            Transform[] allChildren = GetComponentsInChildren<Transform>();

            foreach (Transform child in allChildren)
            {
                if (child.name == IMAGE_OBJ_NAME)
                {
                    child.GetComponent<Image>().sprite = assetLoaded;
                }
            }
        }
        else
        {
            Debug.LogError("Image not found on server");
        }
    }

    void SendCustomClickAnalytics()
    {
        // The FAQ label takes precedence; the how-to label is logged only when no FAQ label was
        // set, and nothing is logged when neither exists.
        if(!string.IsNullOrEmpty(m_analyticsFAQ))
        {
            AnalyticsReceiver.instance.LogClickEvent(m_analyticsFAQ);
        }
        else if(!string.IsNullOrEmpty(m_analyticsHowTo))
        {
            AnalyticsReceiver.instance.LogClickEvent(m_analyticsHowTo);
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendCustomClickAnalytics();

        if (m_baseAudioTap != null)
        {
            if (m_baseAudioTap.m_isLocalized)
            {
                PlayLocalizedAudio(m_baseAudioTap);
            }
            else
            {
                Debug.LogError("Non-localized audio configs are not currently supported.");
            }
        }
        else if(m_audioTapKey != string.Empty)
        {
            PlayAudio(m_audioTapKey);
        }
        // The page load command goes out before the video load starts.
        LoadPage();
		LoadVideo();
	}

	protected void LoadPage()
	{
		if (string.IsNullOrEmpty(m_pageName))
			return;

		Transmitter.instance.Send(new LoadPageSC(m_pageName));
	}

	protected void LoadVideo()
	{
		if (string.IsNullOrEmpty(m_videoUrl))
			return;

        // Needs a ParentHowToVideoPlayerPage that has already run Awake, since instance is read
        // without a null check.
        ParentHowToVideoPlayerPage.instance.LoadVideo(m_videoUrl, m_videoTitle);
	}
}
