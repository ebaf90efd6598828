/*
 * Extends JSSprite with extra fields for sprites whose JSON "type" is "spk"; JSSpriteConverter
 * instantiates those sprites as this class. Equality requires exactly this class, passes the
 * shared fields to JSSprite.Equals, and compares the added arrays through ArrayUtil.ContentEquals.
 */
using Newtonsoft.Json;
using System;
using CYDAVIK.GraphicPlayer.V1.Converter;
using CYDAVIK.GraphicPlayer.V1.Util;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    /// <summary>
    /// Sprite that represents a movie clip, usually the elements that move around in the stage.
    /// </summary>
    public class JSSpkSprite : JSSprite
    {
        public JSSpk[] spkArray;
        public string[] spk;
        public string spkAudio;
        public int spkAudioLength;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(JSSpkSprite))
            {
                return false;
            }
            var other = (JSSpkSprite)obj;

            return
                base.Equals(obj) &&
                ArrayUtil.ContentEquals(this.spkArray, other.spkArray) &&
                ArrayUtil.ContentEquals(this.spk, other.spk) &&
                this.spkAudio == other.spkAudio &&
                this.spkAudioLength == other.spkAudioLength;
        }

        public override int GetHashCode()
        {
            // Only the fields added here are hashed, with arrays counted by length alone; the
            // inherited fields play no part.
            return
                (this.spkArray == null ? 0 : this.spkArray.Length.GetHashCode()) ^
                (this.spkAudio == null ? 0 : this.spkAudio.GetHashCode()) ^
                (this.spk == null ? 0 : this.spk.Length.GetHashCode()) ^
                this.spkAudioLength.GetHashCode();
        }
    }
}
