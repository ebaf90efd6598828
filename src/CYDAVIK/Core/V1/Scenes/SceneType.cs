/*
 * How SceneMapper classified a requested scene name, which decides how SceneLoader loads it.
 */
namespace CYDAVIK.Core.V1.Scenes
{
    public enum SceneType
    {
        PERSISTENT,
        UNITY,
        MAPPED,
        URL,
        UNKNOWN
    }
}
