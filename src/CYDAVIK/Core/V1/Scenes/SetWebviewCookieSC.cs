/*
 * Command carrying a cookie string, set once at construction and read through m_cookie.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
public class SetWebviewCookieSC : SynapseCommand

{
    public string m_cookie
    {
        get;
        private set;
    }

    public SetWebviewCookieSC(string cookie)
    {
        m_cookie = cookie;
    }
}

}
