/*
 * Holds layout keys as nested string tables. It starts empty, so the field is non-null after
 * construction.
 */
using System.Collections.Generic;

public class ResourceEnumerateLayoutContent
{
    public Dictionary<string,Dictionary<string,string>> m_layoutKeys = new Dictionary<string,Dictionary<string,string>>();
}
