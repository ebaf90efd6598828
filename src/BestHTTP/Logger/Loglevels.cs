namespace BestHTTP.Logger
{
    /// <summary>
    /// Defines how many informations will be logged by the plugin. When an HTTPManager object is created, by default the Loglevel is set to Loglevels.Error.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// All Log messages are written out, including Error, Warning, Information or debug messages.
        /// </summary>
        All = 0,

        /// <summary>
        /// Information, Warning or Error messages will be written out.
        /// Note: No debug messages will be written out!
        /// </summary>
        Information = 1,

        /// <summary>
        /// Only Warning or Error messages will be written out.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// This is the default setting. Only error messages will be written out.
        /// </summary>
        Error = 3,

        /// <summary>
        /// Only exception messages will be written out.
        /// </summary>
        Exception = 4,

        /// <summary>
        /// No log messages will be written out.
        /// </summary>
        None = 5
    }
}
