namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /// <summary>
    /// What a recording session does when a new take would exceed its maximum number of takes.
    /// </summary>
    public enum TakesOverloadBehaviour
    {
        STOP_SESSION,
        REPLACE_FIRST
    }
}
