/*
 * Classifies a requested scene name and rewrites the load command in place to point at the real
 * target. Map tries, in order: an unloaded persistent scene, a build-list or persistent scene, a
 * name in the JSON scene map, and anything that looks like a web address. Each match may attach
 * parameters through ParseScene or the query string. Web addresses are reduced to a path beginning
 * with "/", optionally collapsed to a sectioned pattern registered through AddToSectionedUrls, and
 * looked up in the map again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDAVIK.Core.V1.Scenes;
using Newtonsoft.Json;

namespace CYDAVIK.Core.V1.Scenes
{
    public class SceneMapper : MonoBehaviour
    {
        private const string SCENES_MAP_PATH = "Config/SceneMapping";

        private Dictionary<string, string> m_scenesMap = new Dictionary<string, string>();
        private Dictionary<string, int> m_sectionedUrls = new Dictionary<string, int>();

        public static SceneMapper instance { get; private set; }

		void Awake()
		{
			instance = this;

			TextAsset scenesJsonFile = Resources.Load(SCENES_MAP_PATH) as TextAsset;

			if (scenesJsonFile == null)
			{
				Debug.LogWarning("No json file for scenes was found.");
			}
			else
			{
                m_scenesMap = JsonConvert.DeserializeObject<ScenesContainer>(scenesJsonFile.text).scenes;
            }
		}

        /// <summary>
        /// Unloaded persistent scenes return before ParseScene, so their names are matched and kept
        /// exactly as given.
        /// </summary>
        public SceneType Map(ref LoadSceneSC command)
        {
            if(PersistentScenesContainer.instance != null &&
                PersistentScenesContainer.instance.IsUnloadedPersistentScene(command.m_scene))
            {
                return SceneType.PERSISTENT;
            }

            if (Application.CanStreamedLevelBeLoaded(command.m_scene) ||
                (PersistentScenesContainer.instance != null &&
                 PersistentScenesContainer.instance.IsPersistantScene(command.m_scene)))
            {
                ParseScene(ref command);

                return SceneType.UNITY;
            }

            if (m_scenesMap.ContainsKey(command.m_scene))
            {
                command.m_scene = m_scenesMap [command.m_scene];

                ParseScene(ref command);

                // A mapped target can itself be an unloaded persistent scene, which takes
                // precedence over MAPPED.
                if(PersistentScenesContainer.instance != null &&
                    PersistentScenesContainer.instance.IsUnloadedPersistentScene(command.m_scene))
                {
                    return SceneType.PERSISTENT;
                }

                return SceneType.MAPPED;
            }
            else
            if (command.m_scene.Contains("html5") || command.m_scene.Contains("http") ||
                (command.m_scene.Count() > 0 && command.m_scene[0] == '/'))
            {

                //parse parameters if any
                string[] sceneKeyValuePair = command.m_scene.Split('?');

                // Query pairs after "?" are split on "&" and "="; a pair without "=" is skipped, a
                // repeated key keeps its last value, and a cid of "3,4" keeps "3".
                if (sceneKeyValuePair.Length > 1)
                {
                    string[] splitUrl = sceneKeyValuePair [1].Split('&');

                    foreach (string currentCommand in splitUrl)
                    {
                        string[] splitCommand = currentCommand.Split('=');

                        if (splitCommand.Length > 1)
                        {
                            // CID may hold several comma-separated values;
                            // only the first one is kept.
                            if (splitCommand [0].ToLower().Equals("cid"))
                            {
                                string[] splitCid = splitCommand [1].Split(',');
                                splitCommand [1] = splitCid [0];
                            }

                            if (command.m_parameters == null)
                            {
                                command.m_parameters = new Dictionary<string, string>();
                            }
                            
                            command.m_parameters [splitCommand [0]] = splitCommand [1];
                        }
                    }
                }

                //check to see if this website in the mapper list.

                //check to see if the website starts with the http://, https://, www., or some other random domain. this includes the character /
                string splitUrlContent = sceneKeyValuePair [0];

                // An address starting with http, in any case, loses everything up to the first "/"
                // after its first dot, leaving only the path; html5 links instead gain a leading
                // "/".
                if (command.m_scene.Contains("http"))
                {
                    //replace the root to just start with /
                    splitUrlContent = System.Text.RegularExpressions.Regex.Replace(splitUrlContent, "^http[^\\.]*\\.[^\\/]*", String.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                else
                //In case of scheme in the scene link before webview
                if (command.m_scene.StartsWith("html5"))
                {
                    //replace the root to just start with /
                    splitUrlContent = "/" + splitUrlContent;
                }

                //check if this url is part of the sectioned url list.
                foreach (KeyValuePair<string, int> sectionedUrl in m_sectionedUrls)
                {
                    if (m_scenesMap.ContainsKey(sectionedUrl.Key + "/*") &&
                        splitUrlContent.StartsWith(sectionedUrl.Key))
                    {
                        //if found, then standardize it to mirror a sectioned url.

                        //(i.e. /section/activities/some-activity/* vs /section/activities/some-activity/sub-page/abcd)
                        Debug.Log("SceneLoader: Sectioned URL identified. Standardizing URL.");

                        string[] separatedDirectories = splitUrlContent.Split('/');
                        splitUrlContent = string.Empty;

                        for (int i = 0; i < separatedDirectories.Length - sectionedUrl.Value; i++)
                        {
                            splitUrlContent += separatedDirectories [i];

                            //dont add forward-slash to last directory
                            if (i < separatedDirectories.Length - (sectionedUrl.Value + 1))
                            {
                                splitUrlContent += "/";
                            }
                        }

                        splitUrlContent += "/*";

                        // Only the first matching prefix is applied, so dictionary order decides
                        // between overlapping prefixes.
                        break;
                    }
                }

                // A mapped path is resolved like a mapped name; an unmapped path is kept as a
                // webview path with its original query string re-attached.
                if (m_scenesMap.ContainsKey(splitUrlContent))
                {
                    command.m_scene = m_scenesMap [splitUrlContent];

                    ParseScene(ref command);

                    return SceneType.URL;
                }
                else
                if (splitUrlContent.StartsWith("/"))
                {
                    if (sceneKeyValuePair.Length > 1)
                    {
                        command.m_scene = splitUrlContent + "?" + sceneKeyValuePair [1];
                    }
                    else
                    {
                        command.m_scene = splitUrlContent;
                    }

                    return SceneType.URL;
                }
            }

            // Names matching no rule end here, as do web-like links whose path does not start with
            // "/".
            return SceneType.UNKNOWN;
        }

        /// <summary>
        /// Splits off parameters encoded after "%", so "Scene%level:2%mode:easy" becomes scene
        /// "Scene" with level=2 and mode=easy. A part without ":" is logged and skipped, and
        /// "a:b:c" keeps only "b".
        /// </summary>
        private void ParseScene(ref LoadSceneSC command)
        {
            if(command.m_scene.Contains("%"))
            {
                //parse the scene for any parameters it contains.
                string[] splitSceneName = command.m_scene.Split('%');

                command.m_scene = splitSceneName[0];

                //the other indices contain our command parameters
                List<string> sceneParams = splitSceneName.ToList();
                sceneParams.RemoveAt(0);

                foreach(string param in sceneParams)
                {
                    splitSceneName = param.Split(':');

                    if(splitSceneName.Length < 2)
                    {
                        Debug.LogErrorFormat("Improperly formatted parameter {0}\n" +
                            "Parameters in scene-mapping must be key value pairs.", param);
                    }
                    else
                    {
                        if(command.m_parameters == null)
                        {
                            command.m_parameters = new Dictionary<string, string>();
                        }


                        command.m_parameters[splitSceneName[0]] = splitSceneName[1];
                    }
                }
            }
        }

        /// <summary>
        /// Empty keys are skipped with a warning; a key already present makes Dictionary.Add throw,
        /// which stops the remaining entries.
        /// </summary>
        public void AddToSectionedUrls(Dictionary<string, int> inUrls)
        {
            if(inUrls == null)
            {
                Debug.LogError("List of sectioned-urls to be entered cannot be null.");
                return;
            }

            if(m_sectionedUrls == null)
            {
                m_sectionedUrls = new Dictionary<string, int>();
            }

            foreach(KeyValuePair<string, int> url in inUrls)
            {
                if(string.IsNullOrEmpty(url.Key))
                {
                    Debug.LogWarning("Invalid url KVP attempted to add to sectioned urls.");
                    continue;
                }

                m_sectionedUrls.Add(url.Key, url.Value);
            }
        }
    }
}
