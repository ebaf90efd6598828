/*
 * Shows the fixed version string in m_version at start, so m_version must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionController : MonoBehaviour
{
    public const string VERSION_NUMBER = "v0.0.3";

    public Text m_version;

    private void Start()
    {
        m_version.text = VERSION_NUMBER;
    }
}
