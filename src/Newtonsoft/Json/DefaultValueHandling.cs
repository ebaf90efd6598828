/*
 * Flags for default values; IgnoreAndPopulate is 3, with both the Ignore and Populate bits set.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include  = 0,
        Ignore   = 1,
        Populate = 2,
        IgnoreAndPopulate = Ignore | Populate
    }
}
