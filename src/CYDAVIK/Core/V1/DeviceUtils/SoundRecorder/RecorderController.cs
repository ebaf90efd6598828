using System;
using System.Collections;
using MovementEffects;

using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

using UnityEngine;
using Debug = UnityEngine.Debug;

using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
/// <summary>
/// Used to control recording progression.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class RecorderController : MonoBehaviour
{
    private const string NO_MICROPHONES = "No Microphones!";

    public static RecorderController Instance;

    // *** Cвойства ***

    public bool isHardwareAvailable
    {
        get { return CheckHardware(); }
    }

    public int maxMaxNumOfTakes
    {
        get { return m_recorderParams.maxMaxNumOfTakes; }
    }

    public bool isInUse
    {
        get { return m_isInUse; }
    }

    public bool isPlaying
    {
        get { return m_isPlaying; }
    }

    public string usedMic
    {
        get { return m_recorderParams.micName; }
    }

    public bool noNewTakes
    {
        get { return m_noNewTakes; }
    }


    // *** Сесионные параметры ***
    /// <summary>
    /// Параметры текущей сессии записи.
    /// </summary>
    private RecorderSessionParams m_sessionParams;

    /// <summary>
    /// Получить или установить параметры сессии записи.
    /// Важное замечание - необходимо устанавливать массив takes в ячейках которого, можно будет сохранять результат
    /// действий. Установку параметров рекомендуется производить сразу после инициализации, т.к. уже хранящиеся данные
    /// будут потеряны.
    /// </summary>
    /// <value>Текущие параметры сессии.</value>
    public RecorderSessionParams sessionParams
    {
        get { return m_sessionParams; }
        set { m_sessionParams = value; }
    }

    // метод вызывается при старте записи
    public event Action<RecorderParams> OnStartRecording;

    // метод вызывается при отключении записи
    public event Action OnStopRecording;

    // метод вызывается при окончании воспроизведения
    public event Action OnStopPlayback;

    // метод вызывается при ошибке записи
    public event Action OnError;

    // метод вызывается при включении записи
    public event Action OnEnable;

    // метод вызывается при отключении записи
    public event Action OnDisable;

    // метод вызывается после завершения подготовки
    public event Action OnReady;

    // метод вызывается после иправления ошибки
    public event Action OnRestore;

    private AudioSource m_audioSource;

    private RecorderParams m_recorderParams;

    // *** Различные данные, определяющие поведение ресивера ***
    private int m_lastTakeNum;

    private int m_firstTakeNum;

    private bool m_isRecording;

    private bool m_noNewTakes;

    private bool m_isInUse;

    private bool m_isPlaying;

    private bool m_autoSaveOnComplete;

    private bool m_disabled;

    private bool m_micIsAbsent;

    private bool m_micDisappearedDuringRecording;

    private bool m_realtimePlayback;

    public bool RealtimePlayback
    {
        get { return m_realtimePlayback; }
        set { m_realtimePlayback = value; }
    }


    private bool AddTake(RecorderTake newTake)
    {
        bool retVal = true;

        if (m_sessionParams.overloadBehavior == TakesOverloadBehaviour.STOP_SESSION)
        {
            if (newTake.takeIndex <= m_sessionParams.maxNumOfTakes)
            {
                PushTakesUp (newTake);
            }
            else
            {
                retVal = false;
            }

            if (newTake.takeIndex == m_sessionParams.maxNumOfTakes)
                m_noNewTakes = true;
        }
        else
        {
            PushTakesUp (newTake);
        }

        return retVal;
    }

    private void PushTakesUp(RecorderTake newTake)
    {
        int last = m_sessionParams.takes.Length - 1;

        for (int ind = 0; ind <= last - 1; ind++)
        {
            m_sessionParams.takes[ind] = m_sessionParams.takes[ind + 1];
        }

        m_sessionParams.takes[last] = newTake;

        if (m_firstTakeNum > 0)
            m_firstTakeNum--;
    }

    private Coroutine m_recordingTimerCoroutine;

    private void ErrorHappened()
    {
        if (OnError != null)
            OnError();
    }

    private void MicRestored()
    {
        if (OnRestore != null)
            OnRestore();
    }

    private bool SelectedMicIsInList()
    {
        bool selectedMicIsInList = false;

        for (int i = 0, cnt = Microphone.devices.Length; i < cnt; i++)
        {
            if (m_recorderParams.micName == Microphone.devices[i])
            {
                selectedMicIsInList = true;
                break;
            }
        }

        return selectedMicIsInList;
    }

    // *** ПАБЛИК ***

    /// <summary>
    /// Проверка доступного оборудования.
    /// </summary>
    /// <returns>Наблюдается ли в системе микрофон.</returns>
    public bool CheckHardware()
    {
        bool retVal = false;
        bool sw1_wasAbsent = m_micIsAbsent;
        bool micCheck = false;

        // Проверка разрешения доступа к микрофону.
        if (!MobilePluginControl.instance.HasRecordingPermission())
        {
            return false;
        }



        // Если микрофон был не доступен.
        if (m_micIsAbsent)
        {
            // Проверить, доступен ли он сейчас.
            if (Microphone.devices.Length > 0)
            {
                if (m_recorderParams.micName != NO_MICROPHONES)
                {
                    retVal = SelectedMicIsInList();
                }
                else
                {
                    m_recorderParams.micName = Microphone.devices[0];
                }
            }
        }

        // Если идет запись
        if (m_isRecording)
        {
            // Проверка все еще-ли работает запись.
            m_isRecording = Microphone.IsRecording (m_recorderParams.micName);

            // Если микрофон перестал работать, то завершить запись.
            if (!m_isRecording)
            {
                retVal = SelectedMicIsInList();
                micCheck = true;
                m_micDisappearedDuringRecording = true;
            }
            else
            {
                // Если запись работала, то микрофон по-видимому есть (проверить)
                retVal = true;
            }
        }
        else
        {
            // при отключении приложения(Application.pause или Application.pause+Application.unpause(при
            // блокировке телефона и разблокировке)  микрофон "забывается"
            retVal = SelectedMicIsInList();
        }

        // Проверка, доступен ли микрофон
        if (!retVal || micCheck)
        {
            // Если двухтоговая проверка подтвердила, то можно сообщить о появлении ошибки.
            if (!sw1_wasAbsent && !retVal)
            {
                m_micIsAbsent = true;
                ErrorHappened();
            }
        }

        // Если мик сущ-ет, то восстановить работу.
        if (retVal)
        {
            m_micIsAbsent = false;

            if (m_micDisappearedDuringRecording)
                m_micDisappearedDuringRecording = false;

            if (sw1_wasAbsent)
                MicRestored();
        }

        return retVal;
    }

    #region Инициализация
    private void InitParams()
    {
        m_recorderParams.maxMaxNumOfTakes = 10;
        m_recorderParams.maxMaxRecordingDuration = 100;
        if (Microphone.devices.Length > 0)
        {
            m_recorderParams.micName = Microphone.devices[0];
        }
        else
        {
            m_recorderParams.micName = NO_MICROPHONES;
            ErrorHappened();
        }
        m_recorderParams.recordingDuration = m_recorderParams.maxMaxRecordingDuration;
        m_recorderParams.saveAfterComplete = false;
        m_recorderParams.targetLocation = string.Empty;
    }

    #endregion

    #region Запись
    private IEnumerator RecordingTimer (int recordingTime)
    {
        yield return new WaitForSeconds (recordingTime);
        StopRecording ();
    }

    #endregion


    #region МОНО
    // Начало запроса разрешения доступа к микрофону.
    private IEnumerator mobilePremissions()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
        if (MobilePluginControl.instance.HasRecordingPermission())
        {
            Debug.Log("****** Have Recording permission");
        }
        else
        {
            Debug.Log("****** Do not have Recording permission");
        }
    }


    #endregion

    private void Awake()
    {
        Instance = this;

        m_recorderParams = new RecorderParams();
        m_audioSource = GetComponent<AudioSource>();
        InitParams();
    }

    private void Start()
    {
        StartCoroutine(mobilePremissions());
        LoadParams("RecorderParams");
    }

    private void FixedUpdate()
    {
        if (m_isRecording || m_micDisappearedDuringRecording)
        {
            CheckHardware();
        }
    }


    /// <summary>
    /// Выключить запись (напр. если перестал функционировать дисплей).
    /// </summary>
    public void DisableRecording()
    {
        m_disabled = true;

        if (OnDisable != null)
            OnDisable();
    }

    /// <summary>
    /// Включить запись.
    /// </summary>
    public void EnableRecording()
    {
        m_disabled = false;

        if (OnEnable != null)
            OnEnable();
    }

    /// <summary>
    /// Start recording.
    /// </summary>
    public void StartRecording(int recordingDuration = -1, bool autoSaveOnComplete = false)
    {
        if (m_disabled || !isHardwareAvailable)
            return;

       

        if (m_recordingTimerCoroutine != null)
        {
            StopCoroutine (m_recordingTimerCoroutine);
            m_recordingTimerCoroutine = null;
        }

        m_autoSaveOnComplete = autoSaveOnComplete;

        if (recordingDuration < 0 || recordingDuration > m_recorderParams.maxMaxRecordingDuration)
        {
            m_recorderParams.recordingDuration = m_recorderParams.maxMaxRecordingDuration;
        }
        else
        {
            m_recorderParams.recordingDuration = recordingDuration;
        }

        if (m_sessionParams.takes == null)
        {
            int maxNumOfTakes = m_sessionParams.maxNumOfTakes;
            if (maxNumOfTakes == 0 || maxNumOfTakes > m_recorderParams.maxMaxNumOfTakes)
            {
                maxNumOfTakes = m_recorderParams.maxMaxNumOfTakes;
            }
            m_sessionParams.maxNumOfTakes = maxNumOfTakes;
            m_lastTakeNum = maxNumOfTakes - 1;
            m_firstTakeNum = m_lastTakeNum;
            m_sessionParams.takes = new RecorderTake[maxNumOfTakes];
        }

        m_audioSource.mute = !RealtimePlayback;

        m_audioSource.volume = 1.0f;
        m_audioSource.clip = Microphone.Start(m_recorderParams.micName, false, m_recorderParams.recordingDuration,
            m_recorderParams.samplingFrequency);
        do
        {
        } while (Microphone.GetPosition(m_recorderParams.micName) <= 0);

        m_audioSource.Play();

        string takeName = null;
        int takeIndex = m_sessionParams.nextTakeIndex;

        if (m_sessionParams.autoAssignNames)
        {
            takeName = m_sessionParams.currentSessionName + "_" + takeIndex;
        }
        else
        {
            takeName = UnityEngine.Random.Range(0, int.MaxValue).ToString();
        }

        m_sessionParams.currentTakeName = takeName;

        RecorderTake newTake = new RecorderTake (m_audioSource.clip, takeIndex,
            m_sessionParams.currentTakeName, m_sessionParams.currentSessionName);
       


        if (!m_noNewTakes)
        {
            AddTake (newTake);
        }

        m_isInUse = true;
        m_isRecording = true;

        if (OnStartRecording != null)
            OnStartRecording(m_recorderParams);

        m_recordingTimerCoroutine = StartCoroutine (RecordingTimer (m_recorderParams.recordingDuration));
        print("Recording started!");
    }


    /// <summary>
    /// Stop recording.
    /// </summary>
    public void StopRecording()
    {
        if (m_recordingTimerCoroutine != null)
        {
            StopCoroutine (m_recordingTimerCoroutine);
            m_recordingTimerCoroutine = null;
        }
        m_isInUse = false;
        m_isRecording = false;
        Microphone.End (m_recorderParams.micName);

        if (m_autoSaveOnComplete)
        {
            SaveTake (-1);
        }

        if (OnStopRecording != null)
        {
            OnStopRecording();
        }

        m_audioSource.mute = false;
    }

    /// <summary>
    /// Сохранение одной записи.
    /// </summary>
    /// <param name="takeNum">
    /// Номер записи для сохранения.
    /// При отрицательном номере сохраняется текущая последняя запись.
    /// При значении 0 сохраняется рентаз записанная запись.
    /// При значение до максимального значение слота сохраняется соответствующий слот.
    /// </param>
    /// <returns>Результат на сохранение true/false.</returns>
    public bool SaveTake(int takeNum)
    {
        bool retVal = false;

        if (m_sessionParams == null)
            return retVal;
        int tmp = 0;
        if (m_sessionParams.takes != null && m_sessionParams.takes.Length > 0)
            tmp = m_sessionParams.takes.Length - 1;

        if (takeNum > tmp)
            takeNum = tmp;

        if (takeNum == 0)
        {
            if (tmp >= m_sessionParams.lastTakeIndex)
            {
                takeNum = tmp - m_sessionParams.lastTakeIndex;
            }
        }
        else if (takeNum < 0)
        {
            if (m_lastTakeNum < tmp)
            {
                takeNum = m_lastTakeNum;
            }
            else
            {
                // Входим в эту ветку, когда сессия овер.
                takeNum = tmp;
            }
        }
        else
        {
            takeNum = tmp - takeNum;
        }

        RecorderTake take = m_sessionParams.takes[takeNum];
        if (take != null)
        {
            retVal = take.Save (m_sessionParams.saveLocation);
        }

        return retVal;
    }

    /// <summary>
    /// Загружает из файла байтовые данные звуковой дорожки.
    /// </summary>
    /// <param name="takeNum">Номер записи.</param>
    /// <returns>Байтовый массив с данными звуковой дорожки.</returns>
    public byte[] LoadByteDataFromFile(int takeNum)
    {
        byte[] retVal = null;

        if (m_sessionParams == null)
            return retVal;
        int tmp = 0;
        if (m_sessionParams.takes != null && m_sessionParams.takes.Length > 0)
            tmp = m_sessionParams.takes.Length - 1;

        if (takeNum > tmp)
            takeNum = tmp;

        if (takeNum == 0)
        {
            if (tmp >= m_sessionParams.lastTakeIndex)
            {
                takeNum = tmp - m_sessionParams.lastTakeIndex;
            }
        }
        else if (takeNum < 0)
        {
            if (m_lastTakeNum < tmp)
            {
                takeNum = m_lastTakeNum;
            }
            else
            {
                // Входим в эту ветку, когда сессия овер.
                takeNum = tmp;
            }
        }
        else
        {
            takeNum = tmp - takeNum;
        }

        RecorderTake take = m_sessionParams.takes[takeNum];
        if (take != null)
            retVal = take.Load(m_sessionParams.saveLocation);

        return retVal;
    }


    public void ClearTakes()
    {
        m_sessionParams.takes = new RecorderTake[m_sessionParams.maxNumOfTakes];
    }


    /// <summary>
    /// Сохранение в файле параметров, используемых данной системой записи.
    /// </summary>
    /// <param name="fileName">Имя файла без расширения.</param>
    /// <param name="pathToFolder">Путь к папке, при отсутствии сохраниться в корне.</param>
    public void SaveParams(string fileName, string pathToFolder = null, DocumentFolderType folderType = DocumentFolderType.PERSISTENT_DATA)
    {
        string jsonFromParams = JsonConvert.SerializeObject(m_recorderParams);
        string nameWithExt = fileName + ".json";

        if (pathToFolder != null)
        {
            nameWithExt = Path.Combine(pathToFolder, nameWithExt);
        }
        
        FileSystem.instance.SaveFile(folderType, nameWithExt, jsonFromParams, false);
    }


    /// <summary>
    /// Загрузка параметров, используемых данной системой записи.
    /// </summary>
    /// <param name="fileName">Имя файла без расширения.</param>
    /// <param name="pathToFolder">Путь к папке, в котором хранится файл.</param>
    public void LoadParams(string fileName, string pathToFolder = null, DocumentFolderType folderType = DocumentFolderType.PERSISTENT_DATA)
    {
        string nameWithExt = fileName + ".json";

        if (pathToFolder != null)
        {
            nameWithExt = Path.Combine(pathToFolder, nameWithExt);
        }

        nameWithExt = Path.Combine(FileSystem.instance.GetPath(folderType), nameWithExt);
        

        if (File.Exists(nameWithExt))
        {
            string json = File.ReadAllText(nameWithExt);
            m_recorderParams = JsonConvert.DeserializeObject<RecorderParams>(json);
        }
    }


    public void LoadParams(RecorderParams recParams)
    {
        m_recorderParams = recParams;
    }

    public void PlayTake(int TakeNum)
    {
    }

    public void PlayTake(RecorderTake take)
    {
        if(take.audioClip == null)
        {
            if (OnStopPlayback != null)
                OnStopPlayback();
            return;
        }
        m_audioSource.mute = false;
        m_audioSource.clip = take.audioClip;
        m_audioSource.Play();
        m_isPlaying = true;

        Timing.KillCoroutines("playback");
        Timing.RunCoroutine(ListenForAudioEnd(), "playback");
    }

    public void StopPlayback()
    {
        if (m_isPlaying)
        {
            Timing.KillCoroutines("playback");
            m_audioSource.Stop();
            m_isPlaying = false;

            if (OnStopPlayback != null)
                OnStopPlayback();
        }
    }


    private IEnumerator<float> ListenForAudioEnd()
    {
        yield return Timing.WaitForSeconds(m_audioSource.clip.length);

        m_isPlaying = false;

        if (OnStopPlayback != null)
            OnStopPlayback();
    }


    /// <summary>
    /// Возвращает запись по индексу в массиве записей.
    /// </summary>
    /// <returns>
    /// Запись с индексом takeNum или null, если слот пуст.
    /// </returns>
    public RecorderTake GetTake(int takeNum)
    {
        RecorderTake retVal = m_sessionParams.takes[takeNum];

        if(retVal == null)
        {
            Debug.LogError("No take found. Returning null.");
        }

        return retVal;
    }
    
}
}
