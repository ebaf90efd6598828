namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Sent when the video of a site video activity ended; the webview controller ends the activity on the server.
    /// </summary>
    public class VideoAppCallEndSC : SynapseCommand
    {
        public long m_gameResultId;

        public VideoAppCallEndSC(long gameResultId)
        {
            m_gameResultId = gameResultId;
        }
    }
}
