/*
 * Holds one sound cue of an animation: its frame range, playback settings and file name, plus the
 * audio component and flags GraphicPlayer updates at runtime; cues sort by StartFrame.
 */
using System;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class AudioData : IComparable
    {
        public int Id;
        public int StartFrame;
        public int EndFrame;
        public bool Loop;
        public float Volume;
        public string FileName;

        public AnimationAudioInfo Source;
        public bool TimeToPlay;
        public bool Paused;

        public int CompareTo(object obj)
        {
            if (obj is AudioData)
            {
                // Subtracting start frames orders cues; e.g. 10 against 25 yields -15, so the
                // earlier cue sorts first.
                return StartFrame - (obj as AudioData).StartFrame;
            }

            throw new System.ArgumentException("Object is not an AudioData");
        }
    }
}
