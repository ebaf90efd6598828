using System.Collections.Generic;

namespace BestHTTP
{
    /// <summary>
    /// Callback to enumerate all the headers.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
