/*
 * Describes one animated element: a name, size, appearFrame and optional hideFrame, frame rate,
 * image list, per-frame JSFrame data and events. JSON is read through JSSpriteConverter, which
 * picks this class or JSSpkSprite from the "type" field and then fills the fields. Equality is by
 * value and requires both objects to have the same runtime class. A JSSprite therefore never
 * equals a JSSpkSprite, and the subclass can reuse this Equals.
 */
using System;
using CYDAVIK.GraphicPlayer.V1.Converter;
using CYDAVIK.GraphicPlayer.V1.Util;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    /// <summary>
    /// Sprite that represents a movie clip, usually the elements that move around in the stage.
    /// </summary>
    [JsonConverter(typeof(JSSpriteConverter))]
    public class JSSprite
    {
        public string name;
        public int width;
        public int height;
        /// <summary>
        /// Nullable: a missing or null JSON value leaves it null, and Equals treats null and any
        /// number as different.
        /// </summary>
        public int? hideFrame;
        public int appearFrame;
        public int frameRate;
        public string[] images;
        public JSFrame[] frames;
        public JSEvent[] events;
        /// <summary>
        /// JSSpriteConverter reads this to choose the class, and it is then filled in like any
        /// other field. Equals, GetHashCode and ToString ignore it.
        /// </summary>
        public string type;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
            {
                return false;
            }
            JSSprite other = (JSSprite)obj;
            return
                this.name == other.name &&
                this.width == other.width &&
                this.height == other.height &&
                ((this.hideFrame == null && other.hideFrame == null) ||
                 (this.hideFrame != null &&
                  other.hideFrame != null &&
                 (this.hideFrame.Value == other.hideFrame.Value))) &&
                this.appearFrame == other.appearFrame &&
                this.frameRate == other.frameRate &&
                ArrayUtil.ContentEquals(this.images, other.images) &&
                ArrayUtil.ContentEquals(this.frames, other.frames) &&
                ArrayUtil.ContentEquals(this.events, other.events)
            ;
        }
        /// <summary>
        /// A null hideFrame hashes to 0, and arrays contribute only their length.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (this.name == null ? 0 : this.name.GetHashCode()) ^
                width.GetHashCode() ^
                height.GetHashCode() ^
                this.hideFrame.GetHashCode() ^
                this.appearFrame.GetHashCode() ^
                this.frameRate.GetHashCode() ^
                (this.images == null ? 0 : this.images.Length.GetHashCode()) ^
                (this.frames == null ? 0 : this.frames.Length.GetHashCode()) ^
                (this.events == null ? 0 : this.events.Length.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("[Sprite: name={0}, width={1}, height={2}, hideFrame={3}, appearFrame={4}, frameRate={5}, images={6}, frames={7}, events={8}]", name, width, height, hideFrame, appearFrame, frameRate, images, frames, events);
        }
    }
}
