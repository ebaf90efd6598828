/*
 * Holds the recorder's settings: take and duration limits, microphone name, sample format and save
 * target. They are plain auto-properties, and RecorderController writes and reads the class with
 * JsonConvert.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
public class RecorderParams
{
    /// <summary>
    /// Only bitDepth and samplingFrequency get defaults here. Other numbers start at zero and
    /// strings at null until RecorderController's InitParams sets most of them; volume is left at
    /// zero.
    /// </summary>
    public RecorderParams()
    {
        bitDepth = 16; // resolution!!!
        samplingFrequency = 22400;
    }

    public int bitDepth
    {
        get;
        set;
    }

    public int maxMaxNumOfTakes
    {
        get;
        set;
    }

    public int maxMaxRecordingDuration
    {
        get;
        set;
    }

    public string micName
    {
        get;
        set;
    }

    public int recordingDuration
    {
        get;
        set;
    }

    public int samplingFrequency
    {
        get;
        set;
    }

    public bool saveAfterComplete
    {
        get;
        set;
    }

    public string targetLocation
    {
        get;
        set;
    }

    public float volume
    {
        get;
        set;
    }

    /// <summary>
    /// Builds a new list from Microphone.devices on every read, so it shows the devices present at
    /// that moment. Changing the list does not change Unity's device list.
    /// </summary>
    public List<string> availableMicrophones
    {
        get
        {
            string[] mics = Microphone.devices;
            List<string> micsList = new List<string>();
            for (int i = 0; i < mics.Length; i++)
            {
                micsList.Add(mics[i]);
            }
            return micsList;
        }
    }
}
}
