using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// One child tile of the child picker: shows the child's first name, hands back the image that
    /// the avatar goes in and reports the child's member id when the tile is tapped.
    /// </summary>
    public class ChildCard : MonoBehaviour
    {
        private string m_memberId;
        private Action<string> m_onSelected;

        public Image Init(string firstName, string memberId, Action<string> onSelected)
        {
            m_memberId = memberId;
            m_onSelected = onSelected;

            TextMeshProUGUI nameText = GetComponentInChildren<TextMeshProUGUI>(true);
            if (nameText != null)
            {
                nameText.text = firstName;
            }
            else
            {
                Text legacyText = GetComponentInChildren<Text>(true);
                if (legacyText != null)
                {
                    legacyText.text = firstName;
                }
            }

            Button button = GetComponentInChildren<Button>(true);
            if (button != null)
            {
                button.onClick.AddListener(OnClicked);
            }

            Image avatar = null;
            foreach (Image image in GetComponentsInChildren<Image>(true))
            {
                if (image.gameObject.name.IndexOf("Avatar", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    avatar = image;
                    break;
                }
                avatar = image;
            }
            return avatar;
        }

        private void OnClicked()
        {
            if (m_onSelected != null)
            {
                m_onSelected(m_memberId);
            }
        }
    }
}
