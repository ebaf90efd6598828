using System;
using System.Collections.Generic;
using UnityEngine;


namespace CYDAVIK.Sprites
{
	public class SpritesManager : MonoBehaviour 
	{
		#region Static Members

		private static Dictionary<string, SpritesManager> instances;

		#endregion
		
		#region Members
		
		public bool doNotDestroy;
		
		private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		
		public List<Sprite> spritesList = new List<Sprite>();
		
		#endregion
		
		#region Core Methods

		public void SetSprites(Dictionary<string, Sprite> sprites, List<Sprite> spritesList)
		{
			this.sprites = sprites;
			this.spritesList = spritesList;
		}
		
		public static SpritesManager Find(string key)
		{
			SpritesManager result = null;
			if(instances == null || !instances.TryGetValue(key, out result))
			{
				Log(string.Format("key {0} does not exist in SpritesManager.instances", key));
			}
			
			return result;
		}
		
		public Sprite GetSprite(string key)
		{
			Sprite result = null;
			if(!sprites.TryGetValue(key, out result))
			{
				LogError(string.Format("SpritesManager {0} does not contain a sprite for key {1}.", gameObject.name, key));
			}
			
			return result;
		}
		
		#endregion
		
		#region MonoBehaviour Methods
		
		private void Awake()
		{
			if(instances == null)
			{
				instances = new Dictionary<string, SpritesManager>();
			}
			
			// remove clone from the name
			gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
			
			// check to see if there is already a SpritesManager prefab in the scene by the same name.
			// This prevents multiple copies of the same SpritesManager from being loaded and remaining in memory for the entire duration of the scene.
			if(instances.ContainsKey(gameObject.name))
			{
				LogError(string.Format("key {0} already exists in SpritesManager.instances", gameObject.name));
				Destroy(gameObject);
			}
			else
			{
				// add this to the map of SpritesManager instances
				instances.Add(gameObject.name, this);
				
				if(doNotDestroy)
				{
					// flag this gameObject to NOT be destroyed when loading new scenes.
					DontDestroyOnLoad(gameObject); 
				}
				
				// build the sprite map from the sprites serialized in this.spritesList (which is a serialized list, so only available once deserialized in the Awake() method)
				for(int i = 0;i < spritesList.Count; i++)	
				{
					Sprite sprite = spritesList[i];
					if(sprite != null)
					{
						if(sprites.ContainsKey(sprite.name))
						{
							LogWarning(string.Format("Multiple instances of Sprite {0} found in SpritesManager {1}", sprite.name, gameObject.name));
						}
						else
						{
							sprites.Add(sprite.name, sprite);
						}
					}
				}
			}
		}
		
		private void OnDestroy()
		{
			// remove this from the map of SpritesManager instances, if necessary
			SpritesManager registered;
			if(instances != null && instances.TryGetValue(this.gameObject.name, out registered) && registered == this)
			{
				instances.Remove(this.gameObject.name);
			}
		}
		
		#endregion

		#region Logging Methods
		
		private static void Log(string log)
		{
		}

		private static void LogWarning(string log)
		{
		}	

		private static void LogError(string log)
		{
		}
		
		#endregion
	}
}
