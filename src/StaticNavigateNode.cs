/*
 * One node of the JSON navigation tree. It carries ids, a label, a key, its parent id, sequence
 * and depth, plus nested child nodes, which is how the theater page builds its tabs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class StaticNavigateNode : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
{
    [JsonProperty("navigation_node_id")]
    public int navigationNodeId { get; set; }

    [JsonProperty("navigation_node_label")]
    public string navigationNodeLabel { get; set; }

    [JsonProperty("navigation_node_key")]
    public string navigationNodeKey { get; set; }

    [JsonProperty("navigation_node_parent_id")]
    public int navigationNodeParentId { get; set; }

    [JsonProperty("navigation_node_sequence")]
    public int navigationNodeSequence { get; set; }

    [JsonProperty("navigation_node_depth")]
    public int navigationNodeDepth { get; set; }

    [JsonProperty("navigation_id")]
    public int navigationId { get; set; }

    /// <summary>
    /// Nullable, so a node whose page_id is null in the JSON keeps null instead of 0.
    /// </summary>
    [JsonProperty("page_id")]
    public int? pageId { get; set; }

    [JsonProperty("child_nodes")]
    public List<StaticNavigateNode> childNodes { get; set; }
}
