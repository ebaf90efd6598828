/*
 * Serializable list of string key/value entries that stands in for a dictionary of audio data.
 */
using CYDAVIK.DalneTia.UserData;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CYDAVIK.Core.V1.Audio
{
    [System.Serializable]
    public class AudioStorefile
    {

        [System.Serializable]
        public class AudioEntry
        {
            /// <summary>
            /// Key in dictionary.
            /// </summary>
            public string key;
            /// <summary>
            /// Value in dictionary.
            /// </summary>
            public string value;
        }
        /// <summary>
        /// Starts as an empty list, so a new instance never holds a null list.
        /// </summary>
        public List<AudioEntry> m_audioEntries = new List<AudioEntry>();
    }
}
