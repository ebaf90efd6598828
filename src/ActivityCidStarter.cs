/*
 * Starts content by its CID for the debug panel's Activity-Test actions, the way the app's pages
 * start it: a read-along book opens the ReadToMe scene with the id, a music video opens the movie
 * theater's video scene with a one-entry CID list, and any other activity asks the server for its
 * info and opens its url, as an activity-group icon does. An empty or non-numeric CID, or one the server
 * doesn't know, starts nothing.
 */
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

public class ActivityCidStarter
{
    private const string GET_ACTIVITY_INFO = "activitygroup_getactivityinfo";
    private const string READ_TO_ME_SCENE_NAME = "ReadToMe";
    private const string VIDEO_SCENE_NAME = "TheaterVideo";
    private const string MUSIC_VIDEO_ACTIVITY_TYPE = "music_video";

    private static ActivityCidStarter m_instance;

    public static ActivityCidStarter instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ActivityCidStarter();
            }
            return m_instance;
        }
    }

    public void StartActivityByCID(string cid)
    {
        if (!IsValidCid(cid))
        {
            return;
        }

        WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<ActivityGroupInfoPayload>>(
            GET_ACTIVITY_INFO, new Dictionary<string, string> { { "arguments", "[" + cid + "]" } },
            response => OnActivityInfo(cid, response),
            () => Debug.LogError("ActivityCidStarter: activity info request failed for CID " + cid));
    }

    private void OnActivityInfo(string cid, CYDAVIKWebServicesResponse<ActivityGroupInfoPayload> response)
    {
        ActivityGroupInfo info;
        if (response == null || !response.m_success || response.m_payload == null || response.m_payload.m_activityInfo == null
            || !response.m_payload.m_activityInfo.TryGetValue(cid, out info))
        {
            Debug.LogError("ActivityCidStarter: no activity info for CID " + cid);
            return;
        }
        Transmitter.instance.Send(new LoadSceneSC(info.m_url, null, false));
    }

    public void StartReadToMeByCID(string cid)
    {
        if (!IsValidCid(cid))
        {
            return;
        }

        Transmitter.instance.Send(new LoadSceneSC(READ_TO_ME_SCENE_NAME, new SerializableObject(int.Parse(cid))));
    }

    public void StartMovieTheaterVideoByCID(string cid)
    {
        if (!IsValidCid(cid))
        {
            return;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("cids", JsonConvert.SerializeObject(new List<string>() { cid }));
        parameters.Add("types", JsonConvert.SerializeObject(new List<string>() { MUSIC_VIDEO_ACTIVITY_TYPE }));
        parameters.Add("videoCategory", MUSIC_VIDEO_ACTIVITY_TYPE);
        Transmitter.instance.Send(new LoadSceneSC(VIDEO_SCENE_NAME, parameters));
    }

    private bool IsValidCid(string cid)
    {
        int id;
        if (string.IsNullOrEmpty(cid) || !int.TryParse(cid, out id))
        {
            Debug.LogError("ActivityCidStarter: not a CID: " + cid);
            return false;
        }
        return true;
    }
}
