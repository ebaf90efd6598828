using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Webview
{
    /// <summary>
    /// Index of the offline content files (Resources "offlineAndroidFiles").
    /// </summary>
    public class OfflineContentContainer
    {
        public List<string> filenames;
    }
}
