/*
 * The scene's MonoMVC controller. Init (called from Awake, also by subclasses that have their own
 * Awake) makes it the Facade's current controller; the View calls OnLastVisualEffectPlayed when
 * the last queued output command has played, which tells the model through
 * LastCommandPackAlreadyVisualized. Being an IMonoListener it receives EndActivityOC when it sits
 * under the View.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    public class SceneController : MonoBehaviour, IMonoListener<EndActivityOC>
    {
        private void Awake()
        {
            Init();
        }

        public virtual void Init()
        {
            Facade.instance.SetNewController(this);
        }

        public virtual void OnLastVisualEffectPlayed()
        {
            Facade.instance.Run(new LastCommandPackAlreadyVisualized());
        }

        public virtual float HandleOC(EndActivityOC command)
        {
            return 0f;
        }
    }
}
