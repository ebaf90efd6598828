using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Keeps the toggles under this object exclusive (one on at a time) and reports the toggle that
    /// was switched on.
    /// </summary>
    public class ToggleGroupController : MonoBehaviour
    {
        public event Action<Toggle> OnChange;

        private Toggle[] m_toggles;

        private Toggle[] Toggles
        {
            get
            {
                if (m_toggles == null)
                {
                    m_toggles = GetComponentsInChildren<Toggle>(true);
                    foreach (Toggle toggle in m_toggles)
                    {
                        toggle.onValueChanged.AddListener(isOn => OnToggleChanged(toggle, isOn));
                    }
                }
                return m_toggles;
            }
        }

        private void Awake()
        {
            m_toggles = Toggles;
        }

        public void SelectValueByName(string toggleName)
        {
            foreach (Toggle toggle in Toggles)
            {
                if (toggle.name == toggleName)
                {
                    toggle.isOn = true;
                }
            }
        }

        private void OnToggleChanged(Toggle changed, bool isOn)
        {
            if (!isOn)
            {
                return;
            }

            foreach (Toggle toggle in Toggles)
            {
                if (toggle != changed && toggle.isOn)
                {
                    toggle.isOn = false;
                }
            }

            if (OnChange != null)
            {
                OnChange(changed);
            }
        }
    }
}
