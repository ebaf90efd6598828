/*
 * Debug aid on the entry object: keeps the last log messages and, in debug builds with
 * m_showConsole set, draws them over the screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Debugger.V1
{
    public class ScreenConsole : MonoBehaviour
    {
        private const int MAX_LINES = 20;

        [SerializeField]
        private bool m_showConsole = false;

        private Queue<string> m_lines = new Queue<string>();

        private void OnEnable()
        {
            Application.logMessageReceived += OnLogMessageReceived;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= OnLogMessageReceived;
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            m_lines.Enqueue(type + ": " + condition);

            while (m_lines.Count > MAX_LINES)
            {
                m_lines.Dequeue();
            }
        }

        private void OnGUI()
        {
            if (m_showConsole && Debug.isDebugBuild)
            {
                GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Join("\n", m_lines.ToArray()));
            }
        }
    }
}
