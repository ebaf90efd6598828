/*
 * JSON navigation payload: grade-level strings, a tree of navigation nodes and page entries keyed
 * by string, mapped from snake_case names.
 */
using System.Collections.Generic;

public class StaticButtonsInfo : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    [Newtonsoft.Json.JsonProperty("navigation_grade_level_info")]
    public List<string> navigationGradeLevelInfo { get; set; }

    [Newtonsoft.Json.JsonProperty("navigation_nodes")]
    public List<StaticNavigateNode> navigationNodes { get; set; }

    [Newtonsoft.Json.JsonProperty("page_files")]
    public Dictionary<string, StaticPageInfo> pageFiles { get; set;}
}
