using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    /// <summary>
    /// Shows one of its sprites, picked at random when the object comes up, and tells which one.
    /// </summary>
    public class RandomSelectSprite : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] m_sprites;

        private int m_selectedValue = -1;

        private void Awake()
        {
            SelectRandom();
        }

        private void SelectRandom()
        {
            if (m_sprites == null || m_sprites.Length == 0)
            {
                m_selectedValue = 0;
                return;
            }

            m_selectedValue = Random.Range(0, m_sprites.Length);

            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.sprite = m_sprites[m_selectedValue];
            }
        }

        public int getRandomSelectedValue()
        {
            if (m_selectedValue < 0)
            {
                SelectRandom();
            }
            return m_selectedValue;
        }
    }
}
