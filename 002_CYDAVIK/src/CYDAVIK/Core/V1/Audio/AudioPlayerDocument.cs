using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Object;
using UnityEngine;
using CYDAVIK.Utilities.V1;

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
