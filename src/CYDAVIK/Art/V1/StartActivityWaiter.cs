using System.Collections;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1
{
    /// <summary>
    /// Waits until the view has played every queued output command of the activity start, then
    /// sends ArtActivityStartedSC.
    /// </summary>
    public class StartActivityWaiter : MonoBehaviour
    {
        public static StartActivityWaiter BeginWait(ActivityControllerBase controller, View view)
        {
            StartActivityWaiter waiter = controller.gameObject.AddComponent<StartActivityWaiter>();
            waiter.StartCoroutine(waiter.Wait(view));
            return waiter;
        }

        private IEnumerator Wait(View view)
        {
            yield return null;
            while (view != null && !view.IsCommandQueueEmptyAndLastCommandFinishPlay()) {
                yield return null;
            }
            Transmitter.instance.Send(new ArtActivityStartedSC());
            Destroy(this);
        }
    }
}
