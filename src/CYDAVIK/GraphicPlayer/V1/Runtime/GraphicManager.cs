/*
 * Static registry that sets up a shared container object, a culling camera and the audio helper,
 * then creates GraphicPlayer objects from JSON assets in an asset bundle and returns
 * GraphicAnimation handles. Initialize must run before LoadAnimation, because loading uses the
 * container, the layer number and AudioUtil.Instance. Players are kept in a list so that ClearAll
 * and DestroyAnimation can destroy them and remove them from the registry.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class GraphicManager
    {
        static GraphicCamera m_graphicCamera;
        static List<GraphicPlayer> m_graphicsList = new List<GraphicPlayer>();
        static int m_layerNumber;
        static GameObject m_gameObjectsParent;

        public static void Initialize(int p_layer)
        {
            AudioUtil.Create();
            m_layerNumber = p_layer;
            InitializeContainer();
            InitializeCamera();
        }

        static void InitializeContainer()
        {
            // Reuses an existing container found by name, so repeated Initialize calls don't
            // create a second one.
            m_gameObjectsParent = GameObject.Find("GraphicManagerContents");
            if (m_gameObjectsParent == null)
            {
                m_gameObjectsParent = new GameObject();
                m_gameObjectsParent.name = "GraphicManagerContents";
            }
        }

        static void InitializeCamera()
        {
            // The camera is created once; later Initialize calls keep the first camera even if the
            // layer differs.
            if (m_graphicCamera == null)
            {
                m_graphicCamera = GraphicCamera.Create(m_layerNumber);
                m_graphicCamera.transform.SetParent(m_gameObjectsParent.transform);
            }
        }

        public static void SetCameraActive(bool p_on)
        {
            m_graphicCamera.gameObject.SetActive(p_on);
        }

        public static GraphicAnimation LoadAnimation(string p_jsonPath, AssetBundle p_bundle)
        {
            // The counter is bumped before the load and its value is assigned after it; starting
            // from 1000, the first player gets 1001.
            GraphicPlayer.lastID++;
            // The bundle travels through a static field that GraphicPlayer.LoadAnimation reads, so
            // it must be set before gp.LoadAnimation runs.
            GraphicPlayer.m_bundlePackage = p_bundle;
            GameObject gameObject = new GameObject();
            gameObject.name = "GraphicPlayer_" + p_jsonPath;
            gameObject.transform.parent = m_gameObjectsParent.transform;
            gameObject.layer = m_layerNumber;
            GraphicPlayer gp = gameObject.AddComponent<GraphicPlayer>();
            gp.LoadAnimation(p_jsonPath, m_layerNumber);
            gp.ID = GraphicPlayer.lastID;
            m_graphicsList.Add(gp);
            GraphicAnimation anim = new GraphicAnimation(gp);
            return anim;
        }

        public static List<GraphicAnimation> LoadBatch(string[] jsonsPath, AssetBundle p_bundle)
        {
            List<GraphicAnimation> result = new List<GraphicAnimation>();
            for (int i = 0; i < jsonsPath.Length; i++)
            {
                string json = jsonsPath[i];
                result.Add(LoadAnimation(json, p_bundle));
            }

            return result;
        }

        public static void ClearAll()
        {
            while (m_graphicsList.Count > 0)
            {
                // Keeps removing index 0 until the list is empty, destroying each player's
                // GameObject.
                GameObject.Destroy(m_graphicsList[0].gameObject);
                m_graphicsList.RemoveAt(0);
            }
        }

        public static void DestroyAnimation(GraphicAnimation p_graphicAnimation)
        {
            for (int i = 0; i < m_graphicsList.Count; i++)
            {
                // Matches by ID and removes only the first match; the object is destroyed
                // afterwards even if no entry matched.
                if (m_graphicsList[i].ID == p_graphicAnimation.ID)
                {
                    m_graphicsList.RemoveAt(i);
                    break;
                }
            }
            p_graphicAnimation.DestroyMe();
        }
        
        private void OnDestroy()
        {
            m_graphicsList = null;
            m_graphicCamera = null;
            m_gameObjectsParent = null;
        }
    }
}
