using UnityEngine;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
/// <summary>
/// Класс, описывающий параметры текущей сессии записи.
/// </summary>
public class RecorderSessionParams
{
    private int m_nextTakeIndex;

    /// <summary>
    /// Массив (пустота для записи) записанных дорожек.
    /// </summary>
    public RecorderTake[] takes;

    /// <summary>
    /// Максимальное число записей.
    /// </summary>
    public int maxNumOfTakes
    {
        get;
        set;
    }

    /// <summary>
    /// Место записи по умолчанию, лучше выбирать папку на устройство.
    /// </summary>
    /// Например, Assets/Speech DataBase/New Recordings/ 
    public string saveLocation
    {
        get;
        set;
    }

    /// <summary>
    /// Название сессии записи (все названия файлов определяются свойством что-то_соотношения_
    /// это свойство сеттера TakeName).
    /// </summary>
    public string currentSessionName
    {
        get;
        set;
    }

    public bool autoAssignNames
    {
        get;
        set;
    }

    /// <summary>
    /// Имя записываемой дорожки.
    /// </summary>
    public string currentTakeName
    {
        get;
        set;
    }
    /// <summary>
    /// Индекс записываемой в данный момент записи.
    /// </summary>
    /// 
    public int lastTakeIndex
    {
        get;
        private set;
    }

    public int nextTakeIndex
    {
        get
        {
            lastTakeIndex = m_nextTakeIndex;
            m_nextTakeIndex++;
            return m_nextTakeIndex;
        }
    }

    /// <summary>
    /// Поведение при переполнении массива записей.
    /// </summary>
    public TakesOverloadBehaviour overloadBehavior
    {
        get;
        set;
    }

}
}
