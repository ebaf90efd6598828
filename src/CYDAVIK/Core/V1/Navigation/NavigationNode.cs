using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// A node of a navigation tree read by the JSON loader; its id may be given as "navigation_node_id".
    /// </summary>
    public class NavigationNode : SerializableObject
    {
        public NavigationNode()
        {
        }
    }
}
