namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Sent when the site starts a video activity; the webview controller starts the activity on the server.
    /// </summary>
    public class VideoAppCallStartSC : SynapseCommand
    {
        public int m_videoId;
        public string m_pathIdStr;

        public VideoAppCallStartSC(int videoId, string pathIdStr)
        {
            m_videoId = videoId;
            m_pathIdStr = pathIdStr;
        }
    }
}
