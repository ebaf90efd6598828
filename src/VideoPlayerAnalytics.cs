/*
 * Turns video lifecycle and play-all playlist moments into analytics events. Start, complete and
 * close events share one builder that assembles a parameter dictionary for a built-in event type.
 * The playlist methods log custom events whose names join category, order and cid with colons.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;

public class VideoPlayerAnalytics
{
    public void SendAnalyticsVideoStart(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory = "")
    {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_START, p_videoName, p_videoLocation, p_videoCategory, p_cid);
    }

    public void SendAnalyticsVideoComplete(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory = "")
    {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_COMPLETE, p_videoName, p_videoLocation, p_videoCategory, p_cid);
    }

    public void SendAnalyticsVideoClose(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory, string p_progress)
    {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_CLOSE, p_videoName, p_videoLocation, p_videoCategory, p_cid, p_progress);
    }

    /// <summary>
    /// Always adds videoName, videoLocation and cid. videoCategory is added only when non-empty.
    /// progress is added only for a close event with a non-empty value, so start and complete never
    /// carry it.
    /// </summary>
    private void SendAnalytics(AnalyticsEventTypeEnum eventType, string p_videoName, string p_videoLocation, string p_videoCategory, string p_cid, string p_progress = "")
    {
        Dictionary<string, string> analyticsparams = new Dictionary<string, string>();
        analyticsparams.Add("videoName", p_videoName);
        analyticsparams.Add("videoLocation", p_videoLocation);
        if (!string.IsNullOrEmpty(p_videoCategory))
        {
            analyticsparams.Add("videoCategory", p_videoCategory);
        }
        analyticsparams.Add("cid", p_cid);
        if (!string.IsNullOrEmpty(p_progress) && eventType == AnalyticsEventTypeEnum.VIDEO_CLOSE)
        {
            analyticsparams.Add("progress", p_progress);
        }
        AnalyticsReceiver.instance.LogEvent(new BuiltInAnalyticsEvent(eventType, analyticsparams));
    }

    /// <summary>
    /// Logs the playlist start and then the continueStart event for the first video, in that order.
    /// </summary>
    public void SendPlayAllVideosPlaylistStart(string category, string cid, string order)
    {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":playlistStart"));
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueStart:" + order + ":" + cid));
    }

    public void SendPlayAllVideoContinueStart(string category, string cid, string order)
    {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueStart:" + order + ":" + cid));
    }

    public void SendPlayAllVideosContinueComplete(string category, string cid, string order)
    {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueComplete:" + order + ":" + cid));
    }

    /// <summary>
    /// Logs the last video's continueComplete event before the event that closes the playlist.
    /// </summary>
    public void SendPlayAllVideosPlaylistEnd(string category, string cid, string order)
    {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueComplete:" + order + ":" + cid));
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":playlistConplete"));
    }
}
