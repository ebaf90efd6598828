/*
 * Instantiates a camera prefab from Resources, names it and limits its culling mask to a single
 * layer.
 */
using UnityEngine;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicCamera : MonoBehaviour
    {
        private const string PREFAB_NAME = "animationscamera_camera_graphicplayer";
        private const string INSTANCE_NAME = "GraphicPlayerCamera";

        private Camera m_camera;

        public static GraphicCamera Create(int p_layer)
        {
            GameObject instance = Instantiate(Resources.Load<GameObject>(PREFAB_NAME));
            instance.name = INSTANCE_NAME;
            instance.GetComponent<GraphicCamera>().Initialize(p_layer);
            return instance.GetComponent<GraphicCamera>();
        }

        private void Initialize(int p_layer)
        {
            m_camera = GetComponent<Camera>();
            // Shifts one bit to the layer index; e.g. layer 8 gives mask 256, so only objects on
            // layer 8 render.
            m_camera.cullingMask = 1 << p_layer;
        }
    }
}
