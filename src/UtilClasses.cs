/*
 * Small parsing helpers. KVPFromString reads "key=value" pairs joined by '&' (as the native memory
 * report sends them) into a dictionary; a pair without '=' is kept with an empty value.
 */
using System.Collections.Generic;

public static class UtilClasses
{
    public static Dictionary<string, string> KVPFromString(string pairs)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();

        if (string.IsNullOrEmpty(pairs))
        {
            return result;
        }

        foreach (string pair in pairs.Split('&'))
        {
            if (pair.Length == 0)
            {
                continue;
            }

            int separator = pair.IndexOf('=');

            if (separator < 0)
            {
                result[pair.Trim()] = string.Empty;
            }
            else
            {
                result[pair.Substring(0, separator).Trim()] = pair.Substring(separator + 1).Trim();
            }
        }

        return result;
    }
}
