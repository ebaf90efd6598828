/*
 * Answers every CheckSceneSC from SceneLoader with a SceneVerifiedSC telling whether the requested
 * scene may be entered. The base lets every scene through; subclasses add their gates by
 * overriding MayEnterScene and Check.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.Scenes
{
    public class SceneChecker : MonoBehaviour, ISynapseListener<CheckSceneSC>
    {
        protected virtual void Awake()
        {
        }

        public virtual bool Check(LoadSceneSC command)
        {
            return MayEnterScene(command);
        }

        protected virtual bool MayEnterScene(LoadSceneSC command)
        {
            return true;
        }

        public virtual void HandleSC(CheckSceneSC sc)
        {
            Transmitter.instance.Send(new SceneVerifiedSC(sc.command, Check(sc.command)));
        }
    }
}
