/*
 * In debug builds only, Awake creates the SRDebugger.Init prefab from Resources and adds
 * OpenSRDebugOnShake to this same object.
 */
using UnityEngine;
using SRDebugger;

namespace CYDAVIK.DalneTia.Debugger.V1
{
    public class OpenSRDebugOnShake : MonoBehaviour
    {
    }

    public class SRDebuggerWrapper : MonoBehaviour
    {
        void Awake()
        {
            if (Debug.isDebugBuild)
            {
                Instantiate(Resources.Load("SRDebugger.Init") as GameObject);

                gameObject.AddComponent<OpenSRDebugOnShake>();
            }
        }
    }
}
