/*
 * Creates a ClassroomControl under the persistent-scene container and waits until its classroom
 * finishes loading, then registers it as the persistent scene "ClassroomMain". On ReleaseMemorySC
 * while another scene is current, it unloads the disabled object by that name. If loading had
 * already completed once, it also flags that the next completion should send LoadSceneSC for the
 * scene.
 */
using System.Collections;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.Classroom.V1
{
    public class ClassroomControlLoader : MonoBehaviour, 
	IPersistentSceneLoader,
    ISynapseListener<ReleaseMemorySC>
    {
        private bool m_loaded;
        private ClassroomControl m_control;

        bool m_sceneUnloaded = false;
        bool m_LoadedOnce = false;
        private void OnClassroomLoadComplete()
        {
            m_loaded = true;
            // Unsubscribes after the first completion, so later classroom rebuilds do not register
            // the scene again.
            m_control.ClassroomLoadComplete -= OnClassroomLoadComplete;
            
            PersistentScenesContainer.instance.RegisterAsPersistentScene(this, m_control.gameObject, transform);

            
            if (m_sceneUnloaded)
            {
                m_sceneUnloaded = false;
                Transmitter.instance.Send(new LoadSceneSC(GetPersistentSceneName()));
            }
            m_LoadedOnce = true;
        }

        public string GetPersistentSceneName()
        {
            return "ClassroomMain";
        }

		public IEnumerator WaitForStartPersistentScene()
		{
            GameObject go = new GameObject();
			m_control = go.AddComponent<ClassroomControl>();
			m_control.ClassroomLoadComplete += OnClassroomLoadComplete;
            go.transform.parent = PersistentScenesContainer.instance.transform;
           
			// Yields each frame until OnClassroomLoadComplete sets m_loaded.
			while(!m_loaded)
			{
				yield return null;
			}
		}

        public void HandleSC(ReleaseMemorySC command)
        {
            // Keeps the classroom while it is the current scene.
            if(SceneLoader.instance.currentSceneName == GetPersistentSceneName())
            {
                return;
            }
            if (m_LoadedOnce)
            {
                m_sceneUnloaded = true;
            }
            
            PersistentScenesContainer.instance.UnLoadDisabledObjectWithName(GetPersistentSceneName());
        }
    }
}
