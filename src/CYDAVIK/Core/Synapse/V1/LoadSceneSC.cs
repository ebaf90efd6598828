/*
 * Asks for a scene change: a Unity scene, a mapped name, a webview path or a popup key (SceneLoader
 * decides). SceneMapper may rewrite m_scene and fill m_parameters while SceneLoader handles it, and
 * SceneLoader.StackScene records where the request came from in m_lastScene/m_lastParameters
 * unless m_doNotStack is set. Being reversible, the delivered command lands on the back-button
 * history; reversing it asks for that previous scene again as a back action, which ActionStack
 * does not stack again.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Newtonsoft.Json;

namespace CYDAVIK.Core.Synapse.V1
{
    public class LoadSceneSC : SynapseCommand, ISynapseReversalCommand
    {
        public string m_scene;
        public Dictionary<string, string> m_parameters;
        public SerializableObject m_serializableParameters;

        /// <summary>Keeps this request off the back-button history.</summary>
        public bool m_doNotStack;

        /// <summary>Set on the request made by going back; it is not stacked.</summary>
        public bool m_isBackAction;

        public string m_lastScene;
        public Dictionary<string, string> m_lastParameters;

        /// <summary>Run when the scene has finished loading.</summary>
        [JsonIgnore]
        public Action OnComplete;

        public LoadSceneSC()
        {
        }

        public LoadSceneSC(string scene, Dictionary<string, string> parameters = null, bool isBackAction = false)
        {
            m_scene = scene;
            m_parameters = parameters;
            m_isBackAction = isBackAction;
        }

        public LoadSceneSC(string scene, SerializableObject serializableParameters)
        {
            m_scene = scene;
            m_serializableParameters = serializableParameters;
        }

        public void ReverseThisCommand()
        {
            Transmitter.instance.Send(new LoadSceneSC(m_lastScene, m_lastParameters, true));
        }
    }
}
