/*
 * Builds playback data for one animation from a parsed JSAnimation, starting from the
 * constructor's call to LoadData. The steps run in a fixed order: image sizes first, because
 * texture loading looks each size up in AllImagesSize; then the sprite dictionary, which every
 * frame entry references. Textures come from the asset bundle in GraphicPlayer.m_bundlePackage.
 * Sounds merge the animation's own clips with clips attached to "spk" sprites into one sorted
 * array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.GraphicPlayer.V1.Util;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class AnimationData
    {
        public FrameData[] AllFrames;
        /// <summary>
        /// Copied from totalFrames, so it matches the length of AllFrames.
        /// </summary>
        public int FrameNumber;
        public AudioData[] AllSounds;
        public EventData[] AllEvents;
        public Dictionary<string, Vector2> AllImagesSize = new Dictionary<string, Vector2>();
        
        /// <summary>
        /// Keyed by image file name including its extension, the same key AllImagesSize uses.
        /// </summary>
        private Dictionary<string, SpriteData> allSprites;
        
        public AnimationData(JSAnimation animation, string animationFolder)
        {
            LoadData(animation, animationFolder);
        }

        public FrameData GetFrameByTime(float time)
        {
            return null;
        }
        
        /// <summary>
        /// No bounds check: a frameId outside 0..FrameNumber-1 throws IndexOutOfRangeException.
        /// </summary>
        public FrameData GetFrameById(int frameId)
        {
            return AllFrames[frameId];
        }
        
        /// <summary>
        /// Calling this again rebuilds every field and loads the textures again from the bundle.
        /// </summary>
        public void LoadData(JSAnimation animation, string animationFolder)
        {
            FrameNumber = animation.totalFrames;
            AllImagesSize = GetImageSizeData(animation);
            allSprites = GetSpriteData(animation, animationFolder);
            AllFrames = GetFrameData(animation, allSprites);
            AllSounds = GetAudioData(animation);
            AllEvents = GetEventData(animation);
        }

        /// <summary>
        /// The first frame found for an image sets its size; later frames that show the same image
        /// with other dimensions are ignored.
        /// </summary>
        private Dictionary<string, Vector2> GetImageSizeData(JSAnimation animation)
        {
	        Dictionary<string, Vector2> imageSizeDataDictionary = new Dictionary<string, Vector2>();

	        foreach (var sprite in animation.sprites)
	        {
		        foreach (var frame in sprite.frames)
		        {
			        if (!imageSizeDataDictionary.ContainsKey(sprite.images[frame.index]))
			        {
				        imageSizeDataDictionary.Add(sprite.images[frame.index], new Vector2(frame.width, frame.height));
			        }
		        }
	        }

	        return imageSizeDataDictionary;
        }
        
        /// <summary>
        /// Copies events one to one, keeping their order and their frame numbers.
        /// </summary>
        private EventData[] GetEventData(JSAnimation animation)
        {
            EventData[] result = new EventData[animation.events.Length];
            for (int i = 0; i < animation.events.Length; i++)
            {
	            EventData e = new EventData();
	            e.frame = animation.events[i].frame;
	            e.Event = animation.events[i].Event;
	            result[i] = e;
            }
            
            return result;
        }

        private FrameData[] GetFrameData(JSAnimation jsAnimation, Dictionary<string, SpriteData> allSprites)
        {
            FrameData[] result = new FrameData[jsAnimation.totalFrames];
            for (int i = 0; i < jsAnimation.totalFrames; i++)
            {
                result[i] = GetFrameData(jsAnimation, allSprites, i);
            }

            return result;
        }

        /// <summary>
        /// Sprites are visited in the order returned by GetDepthArrayForFrame, so data.Sprites
        /// keeps that layering order. Each sprite needs a frames entry at frameId.
        /// </summary>
        private FrameData GetFrameData(JSAnimation jsAnimation, Dictionary<string, SpriteData> allSprites, int frameId)
        {
            FrameData data = new FrameData();
            string[] spriteNames = jsAnimation.GetDepthArrayForFrame(frameId);

            foreach (string spriteName in spriteNames)
            {
                JSSprite sprite = jsAnimation.GetSpriteByName(spriteName);
                JSFrame frame = sprite.frames[frameId];

                string imageName;
                if (sprite.type == "spk")
                {
	                // appearFrame is shifted down by one, so a sprite with appearFrame 5 is at
	                // offset 0 on frameId 4.
	                int appearFrame = (sprite as JSSpkSprite).appearFrame - 1;
	                int imagesCount = (sprite as JSSpkSprite).spk.Length;
	                int spkFrameId = frameId - appearFrame;
	                // The offset is scaled by 12 over the sprite's frameRate. For example,
	                // appearFrame 5, frameId 10 and frameRate 24 give (10 - 4) * 0.5 = 3. The cast
	                // truncates toward zero, so at frameRate 24 an offset of -1 becomes 0 and
	                // still passes the check below.
	                spkFrameId = (int)(spkFrameId * (12f / sprite.frameRate));
	                if (spkFrameId < 0)
	                {
		                // A sprite that has not appeared yet is left out of this frame entirely.
		                continue;
	                }
	                else
	                {
		                if (spkFrameId < imagesCount)
		                {
			                // Each spk entry is a string index into images. Once the sequence runs
			                // out, the sprite falls back to its regular frame image.
			                int spkImageId = int.Parse((sprite as JSSpkSprite).spk[spkFrameId]);
			                imageName = (sprite as JSSpkSprite).images[spkImageId];
		                }
		                else
		                {
			                imageName = sprite.images[frame.index];
		                }
	                }
                }
                else
                {
	                imageName = sprite.images[frame.index];
                }

	            // Throws KeyNotFoundException if the image was not listed in allImages.
	            SpriteData sd = allSprites[imageName];
                sd.Opacity[frameId] = frame.opacity;

                Matrix4x4 trsMatrix = frame.matrix;

                Vector3 displacement = Vector3.zero;
                // Worked example: frame.x 200 and SpriteSize.x 3 give 2 + 1.5 = 3.5. The y value
                // uses the same formula with the sign flipped.
                displacement.x = frame.x/100f + sd.SpriteSize.x /2f;
		        displacement.y = -frame.y/100f - sd.SpriteSize.y /2f;

		        //http://en.wikipedia.org/wiki/Matrix_(mathematics)#Transpose
		        trsMatrix = trsMatrix.transpose;
		        trsMatrix.m01 = -trsMatrix.m01;
		        trsMatrix.m10 = -trsMatrix.m10;
		        
		        trsMatrix.m03 = displacement.x;
		        trsMatrix.m13 = displacement.y;

		        data.Sprites.Add(
		            new AnimatedSpriteData()
		            {
		                SpriteData = sd,
		                TRSMatrix = trsMatrix,
		            });
            }

            return data;
        }

        /// <summary>
        /// Spk clips always get Loop false and Volume 1, and they start on the raw appearFrame
        /// without the minus one used for frames.
        /// </summary>
        private AudioData[] GetAudioData(JSAnimation jsAnimation)
        {
	        List<AudioData> spkAudios = new List<AudioData>();
	        foreach (var sprite in jsAnimation.sprites)
	        {
		        if (sprite.type == "spk" &&
		            (sprite as JSSpkSprite).spkAudio != null &&
		            (sprite as JSSpkSprite).spkAudio != String.Empty)
		        {
			        AudioData data = new AudioData();
			        data.StartFrame = (sprite as JSSpkSprite).appearFrame;
			        data.EndFrame = data.StartFrame + (sprite as JSSpkSprite).spkAudioLength;
			        data.Loop = false;
			        data.Volume = 1;
			        data.FileName = (sprite as JSSpkSprite).spkAudio;
			        spkAudios.Add(data);
		        }
	        }

	        // Animation clips fill the first slots and spk clips follow, before sorting.
	        AudioData[] result = new AudioData[jsAnimation.audio.Length + spkAudios.Count];
            for (int i = 0; i < jsAnimation.audio.Length; i++)
            {
                JSAudio jsAudio = jsAnimation.audio[i];
                AudioData data = new AudioData();

                data.StartFrame = jsAudio.frame;
                data.EndFrame = data.StartFrame + jsAudio.audioLength;
                data.Loop = jsAudio.loop;
                data.Volume = jsAudio.volume;
                data.FileName = jsAudio.file;
                result[i] = data;
            }

            for (int i = 0; i < spkAudios.Count; i++)
            {
	            AudioData data = new AudioData();

	            data.StartFrame = spkAudios[i].StartFrame;
	            data.EndFrame = spkAudios[i].EndFrame;
	            data.Loop = spkAudios[i].Loop;
	            data.Volume = spkAudios[i].Volume;
	            data.FileName = spkAudios[i].FileName;
	            result[i + jsAnimation.audio.Length] = data;
            }

            // Sorting uses AudioData's own comparison, so Id is assigned only afterwards and
            // reflects the position in the sorted array.
            Array.Sort(result);

            for (int i = 0; i < result.Length; i++)
            {
                result[i].Id = i;
                result[i].TimeToPlay = false;
            }

            return result;
        }

        /// <summary>
        /// Duplicate image names are skipped, so each texture is loaded once.
        /// </summary>
        private Dictionary<string, SpriteData> GetSpriteData(JSAnimation jsAnimation, string imgDirectory)
        {
            Dictionary<string, SpriteData> spriteDictionary = new Dictionary<string, SpriteData>();
            
            foreach (var imageName in jsAnimation.allImages)
            {
                if (spriteDictionary.ContainsKey(imageName))
                    continue;
                
                // The extension is stripped to get the asset name. A name with no "." makes
                // LastIndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
                string assetName = imageName.Substring(0, imageName.LastIndexOf("."));
                
                // This reads AllImagesSize, so GetImageSizeData must run first. An image that
                // appears in no sprite frame throws KeyNotFoundException here.
                Vector2 imageSize = AllImagesSize[imageName];

                Texture2D texture = GraphicPlayer.m_bundlePackage.LoadAsset<Texture2D>(assetName);
                
                spriteDictionary.Add(imageName, new SpriteData(texture, (int)imageSize.x,(int)imageSize.y, 100));
            }

            return spriteDictionary;
        }
    }
}
