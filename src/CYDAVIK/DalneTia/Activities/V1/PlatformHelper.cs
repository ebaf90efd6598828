using CYDAVIK.Core.V1.AppData;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Name of the platform the server expects in bundle requests (the app data config's "platform").
    /// </summary>
    public static class PlatformHelper
    {
        public static string PlatformName
        {
            get { return AppData.Platform; }
        }
    }
}
