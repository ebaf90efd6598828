/*
 * Represents one recorded take: a Unity AudioClip plus its index, name, session and recording
 * time. A private TakeSettings copy holds the metadata without the clip. The name setter and
 * SetSettings keep that copy in step. Save writes the copy as JSON next to the WAV that WavSaver
 * writes. Save and Load build the same file stem from name and dateRecorded, so Load finds the
 * file only while both values match what they were at save time.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using System.IO;
using CYDAVIK.Core.V1;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
/// <summary>
/// Take class.
/// </summary>
public class RecorderTake
{
    private TakeSettings takeSettings;

    private string m_name;

    public RecorderTake()
    {
        // Leaves the clip and metadata unset. takeSettings must still be created because the name
        // setter writes into it.
        takeSettings = new TakeSettings ();
    }

    public RecorderTake(AudioClip clip, int index, string takeName, string session)
    {
        audioClip = clip;
        takeSettings = new TakeSettings ();

        takeIndex = index;
        // Goes through the setter, which also copies the name into takeSettings. That only works
        // because takeSettings was created two lines above.
        name = takeName;
        sessionName = session;
        dateRecorded = DateTime.Now;
        // The clip is dereferenced here, so a null clip throws.
        length = audioClip.length;
        // Copies the remaining metadata into takeSettings. Without it, the saved JSON would hold
        // default values.
        SetSettings ();
    }

    public AudioClip audioClip
    {
        get;
        set;
    }

    public int takeIndex  
    {
        get;
        private set;
    }

    public string name
    {
        get { return m_name; }
        set
        {
            m_name = value;
            takeSettings.name = m_name;
        }
    }

    public string sessionName
    {
        get;
        private set;
    }

    public DateTime dateRecorded 
    {
        get;
        private set;
    }

    public float length
    {
        get;
        private set;
    }
    
    private void SetSettings()
    {
        takeSettings.dateRecorded = this.dateRecorded;
        takeSettings.length = this.length;
        takeSettings.sessionName = this.sessionName;
        takeSettings.takeIndex = this.takeIndex;
    }

    public bool Save(string path)
    {
        string json = JsonConvert.SerializeObject(takeSettings);

        string wavClipName = string.Empty;
        bool retVal = false;

        if (name != null)
        {
            // Colons, dots, slashes and spaces in the culture-dependent DateTime.ToString() text
            // become underscores. Load repeats the same formula, so saving and loading must run
            // under the same culture format.
            wavClipName = this.name + "_" + this.dateRecorded.ToString().Replace(":", "_")
                .Replace (".", "_").Replace("/", "_").Replace(" ", "_");
            if (json != null)
            {
                Frameworks.MonoMVC.FileSystem.instance.SaveFile(DocumentFolderType.PERSISTENT_DATA, Path.Combine(path, wavClipName + ".json"), json, false);
            }
            else
            {
                Debug.Log("No JSon data.");
            }
        }

        // If name is null the stem stays empty, so Path.Combine yields path itself and the WAV is
        // written as path plus .wav. The return value reflects only the WAV write, not the JSON.
        if (audioClip != null)
        {
            retVal = WavSaver.SaveWav(Path.Combine(path, wavClipName), audioClip);
        }
        else
        {
            Debug.Log("Audio clip is null.");
        }

        return retVal;
    }

    public byte[] Load(string path)
    {
        string wavClipName = string.Empty;

        if (name != null)
        {
            wavClipName = this.name + "_" + this.dateRecorded.ToString().Replace(":", "_")
                .Replace (".", "_").Replace("/", "_").Replace(" ", "_");
            wavClipName = Path.Combine(path, wavClipName);
        }

        // Returns the whole WAV file, header included. WavSaver resolves the path under
        // Application.persistentDataPath.
        byte[] retVar = WavSaver.GetByteData(wavClipName);

        return retVar;
    }

    /// <summary>
    /// The metadata copy that Save serializes. It has no clip field, so the JSON never contains
    /// audio.
    /// </summary>
    private class TakeSettings
    {
        public int takeIndex
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public string sessionName
        {
            get;
            set;
        }

        public DateTime dateRecorded
        {
            get;
            set;
        }

        public float length
        {
            get;
            set;
        }
    }

}
}
