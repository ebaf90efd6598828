/*
 * Empty MonoMVC document type for the audio player, whose factory returns a fresh instance with
 * nothing set.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Audio
{
    public class AudioPlayerDocument : Document
    {
        public static AudioPlayerDocument CreateWithoutSerialization()
        {
            AudioPlayerDocument document = new AudioPlayerDocument();
            return document;
        }
    }
}
