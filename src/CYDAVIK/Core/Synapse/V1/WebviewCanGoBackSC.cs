using System;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Hands ActionStack the webview's test of whether the Unity back button may act now.
    /// </summary>
    public class WebviewCanGoBackSC : SynapseCommand
    {
        public Func<bool> m_canGoBackDelegate;

        public WebviewCanGoBackSC(Func<bool> canGoBackDelegate)
        {
            m_canGoBackDelegate = canGoBackDelegate;
        }
    }
}
