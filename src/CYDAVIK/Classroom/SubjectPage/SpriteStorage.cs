using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Classroom.SubjectPage
{

    /// <summary>
    /// A singleton for accessing sprites packaged with application.
    /// NOT THREAD SAFE.
    /// </summary>
    public class SpriteStorage : MonoBehaviour
    {
        private const string GAMEOBJECT_NAME = "SpriteStorage";
        public const string PREFAB_NAME = "SpriteStoragePrefab";
        
        [SerializeField]
        [Tooltip("Sprite used to indicate requested sprite not found.")]
        private UnityEngine.Sprite m_errorSprite;

        [SerializeField]
        [Tooltip("Default sprite.")]
        private UnityEngine.Sprite m_defaultSprite;

        [SerializeField]
        private List<SpriteRef> m_sprites = new List<SpriteRef>();

        private static SpriteStorage instance;

        private SpriteStorage() { }
        
        /// <summary>
        /// Get singleton instance. Creates object and instance if neccessary.
        /// </summary>
        public static SpriteStorage Instance
        {
            get
            {
                if (instance == null)
                {
                    var stage = GameObject.Find(GAMEOBJECT_NAME);
                    if(stage == null)
                    {
                        var prefab = Resources.Load(PREFAB_NAME) as GameObject;
                        if(prefab == null)
                        {
                            throw new Exception("Cannot instantiate SpriteStorage");
                        }
                        stage = Instantiate(prefab);
                        DontDestroyOnLoad(stage);
                    }
                    instance = stage.GetComponent<SpriteStorage>();
                    if(instance == null)
                    {
                        throw new Exception("Cannot instantiate SpriteStorage");
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Image to indicate sprite not found.
        /// </summary>
        /// <value>The error sprite.</value>
        public Sprite ErrorSprite { get { return m_errorSprite; } }

        /// <summary>
        /// Default image that can be used when sprite is not found.
        /// </summary>
        /// <value>The default sprite.</value>
        public Sprite DefaultSprite { get { return m_defaultSprite; } }

        /// <summary>
        /// Get sprite by name.
        /// </summary>
        /// <value>The sprite.</value>
        /// <param name="name">Image file name.</param>
        public Sprite this[string name]
        {
            get
            {
                Sprite s = null;
                int idx = m_sprites.FindIndex(e => e.name == name);
                if (idx != -1)
                {
                    s = m_sprites[idx].sprite;
                }
                else if (name != null && name.IndexOf("-") != -1)
                {

                    idx = m_sprites.FindIndex(e => e.name == name.Replace(name.Substring(0, name.IndexOf("-") + 1), "en-"));
                    if (idx != -1)
                    {
                        s = m_sprites[idx].sprite;
                    }
                }


                if (s == null)
                {
                    Debug.LogError("Sprite not found: " + name);
                }
                return s;
            }
        }

        /// <summary>
        /// Get sprite by name.
        /// </summary>
        /// <param name="name">Image file name.</param>
        /// <param name="defaultSprite">Sprite to use if requested sprite is not found.</param>
        /// <returns>Sprite or null if not found.</returns>
        public Sprite this[string name, Sprite defaultSprite]
        {
            get
            {
                Sprite s = null;
                int idx = m_sprites.FindIndex(e => e.name == name);
                if (idx != -1)
                {
                    s = m_sprites[idx].sprite;
                }
                else
                {
                    s = defaultSprite;
                }
                return s;
            }
        }
        
        /// <summary>
        /// Sprite packaging helper.
        /// </summary>
        [Serializable]
        public class SpriteRef
        {

            public string name;

            public Sprite sprite;
        }
    }
}
