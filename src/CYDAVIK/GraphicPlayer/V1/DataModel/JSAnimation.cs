/*
 * Holds a deserialized animation: its size, frame count and rate, sprites, events, per-frame depth
 * orders, sequences and audio lists. Two lookups are built lazily on first use and then reused.
 * GetDepthArrayForFrame expands the sparse, 1-based depthArray into one entry per 0-based frame,
 * and GetSpriteByName indexes sprites by name. Equality compares every public field, with
 * collections compared through ArrayUtil.ContentEquals, and leaves the two caches out.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.Util;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    /// <summary>
    /// Represent a animation designed on mouse flash.
    /// </summary>
    public class JSAnimation
    {
        public string id;
        public int width;
        public int height;
        public int totalFrames;
        public int frameRate;
        public long buildTime;
        public JSSprite[] sprites;
        public JSEvent[] events;
        /// <summary>
        /// Keys are 1-based frame numbers written as strings. A frame without a key reuses the last
        /// earlier order, as expanded by GetDepthArrayForFrame.
        /// </summary>
        public Dictionary<string, string[]> depthArray;
        public JSSequence[] sequences;
        public string[] allSound;
        public JSAudio[] audio;
        public string[] allImages;


        /// <summary>
        /// Filled once, on the first GetDepthArrayForFrame call; later changes to depthArray or
        /// totalFrames are not picked up.
        /// </summary>
        Dictionary<int, string[]> depthOrderCache;
        /// <summary>
        /// Filled from sprites on the first GetSpriteByName call and never rebuilt.
        /// </summary>
        Dictionary<string, JSSprite> spriteCache;

        /// <summary>
        /// Takes a 0-based frame index. A frame at or past totalFrames logs an error and returns
        /// null. A negative index is not in the cache, so the lookup throws KeyNotFoundException.
        /// </summary>
        public string[] GetDepthArrayForFrame(int frameNumber)
        {
            if (frameNumber >= totalFrames)
            {
                Debug.LogError("frame number exced max frame");
                return null;
            }
            if (depthOrderCache == null)
            {
                depthOrderCache = new Dictionary<int, string[]>();
                string[] baseDepthOrder = null;
                for (int i = 0; i < totalFrames; i++)
                {
                    // Frame index i maps to key i + 1. With totalFrames 4 and keys "1" and "3",
                    // frames 0 and 1 get key 1's order, and frames 2 and 3 get key 3's order.
                    var key = string.Empty + (i + 1);
                    if (depthArray.ContainsKey(key))
                    {
                        depthOrderCache.Add(i, depthArray[key]);
                        baseDepthOrder = depthArray[key];
                    }
                    else
                    {
                        // Without key "1", the leading frames have no earlier order to reuse, so
                        // after logging they are cached as null.
                        if (baseDepthOrder == null)
                        {
                            Debug.LogError("don't have default order with key 1");
                        }
                        depthOrderCache.Add(i, baseDepthOrder);
                    }
                }

            }
            return depthOrderCache[frameNumber];
        }

        public JSSprite GetSpriteByName(string spriteName)
        {
            if (spriteCache == null)
            {
                spriteCache = new Dictionary<string, JSSprite>();
                foreach (var sprite in sprites)
                {
                    // Duplicate sprite names make Add throw ArgumentException, and an unknown name
                    // at lookup throws KeyNotFoundException.
                    spriteCache.Add(sprite.name, sprite);
                }
            }
            return spriteCache[spriteName];
        }

        public override string ToString()
        {
            return string.Format("[JSAnimation: id={0}, width={1}, height={2}, totalFrames={3}, frameRate={4}, buildTime={5}, sprites={6}, events={7}, depthArray={8}, sequences={9}, allSound={10}, audio={11}, allImages={12}]", id, width, height, totalFrames, frameRate, buildTime, sprites, events, depthArray, sequences, allSound, audio, allImages);
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (System.Object.ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(JSAnimation))
            {
                return false;
            }
            JSAnimation other = (JSAnimation)obj;
            return
                id == other.id &&
                width == other.width &&
                height == other.height &&
                totalFrames == other.totalFrames &&
                frameRate == other.frameRate &&
                buildTime == other.buildTime &&
                ArrayUtil.ContentEquals(sprites, other.sprites) &&
                ArrayUtil.ContentEquals(events, other.events) &&
                ArrayUtil.ContentEquals(depthArray, other.depthArray) &&
                ArrayUtil.ContentEquals(sequences, other.sequences) &&
                ArrayUtil.ContentEquals(allSound, other.allSound) &&
                ArrayUtil.ContentEquals(audio, other.audio) &&
                ArrayUtil.ContentEquals(allImages, other.allImages)
                ;
        }
        /// <summary>
        /// Collections contribute only their length or count, not their elements, so hashing never
        /// walks the contents.
        /// </summary>
        public override int GetHashCode()
        {
            return
                (id == null ? 0 : id.GetHashCode()) ^
                width.GetHashCode() ^
                height.GetHashCode() ^
                totalFrames.GetHashCode() ^
                frameRate.GetHashCode() ^
                buildTime.GetHashCode() ^
                (sprites == null ? 0 : sprites.Length.GetHashCode()) ^
                (events == null ? 0 : events.Length.GetHashCode()) ^
                (depthArray == null ? 0 : depthArray.Count.GetHashCode()) ^
                (sequences == null ? 0 : sequences.Length.GetHashCode()) ^
                (allSound == null ? 0 : allSound.Length.GetHashCode()) ^
                (audio == null ? 0 : audio.Length.GetHashCode()) ^
                (allImages == null ? 0 : allImages.Length.GetHashCode())
            ;
        }
    }
}
