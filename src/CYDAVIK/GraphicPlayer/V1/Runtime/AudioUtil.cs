/*
 * Builds one child GameObject per sound cue, attaches an AnimationAudioInfo to it and asks the
 * audio player controller to preload the clip from a remote URL. Create makes the component and
 * stores it in a static reference read through Instance, and OnDestroy clears that reference, so
 * GraphicPlayer can reach the helper only between those calls.
 */
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    public class AudioUtil : MonoBehaviour
    {
        private const string INSTANCE_NAME = "GraphicPlayerAudioUtil";
        private static AudioUtil m_instance;
        public static AudioUtil Instance
        {
	        get { return m_instance; }
        }
        
        public static AudioUtil Create()
        {
	        GameObject instance = new GameObject();
	        instance.name = INSTANCE_NAME;
	        // Each Create call overwrites the static reference, so Instance points at the newest
	        // component.
	        m_instance = instance.AddComponent<AudioUtil>();
	        return m_instance;
        }

        public void OnDestroy()
        {
	        m_instance = null;
        }

        public void CreateAudioObject(AudioData ad, string dirName, Transform parent)
        {
	        GameObject soundGO = new GameObject();
	        soundGO.name = "Sound_" + ad.Id;
	        soundGO.transform.parent = parent;

	        AnimationAudioInfo source = soundGO.AddComponent<AnimationAudioInfo>();

	        ad.Source = source;

	        string clipLocalFullPath = dirName + "/" + ad.FileName;
            
	        string cdnContentRootURL = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl);

	        // Example: root R, m_CID 7, dirName anims/a and FileName s.mp3 give
	        // R/Book/7/anims/a/s.mp3.
	        string pathToClip = cdnContentRootURL + "/" + "Book" + "/" + CYDAVIK.BookPlayer.V1.Book.BookPlayer.m_CID + "/" + clipLocalFullPath;

	        UnityAudioPlayerController.instance.PreloadSound(
		        new SoundConfigParamObject
		        {
			        m_pathToClip = pathToClip,
			        m_isPlayOnAwake = false
		        },
		        (success, id)=>
		        {
			        // The player id is assigned only when the preload callback runs, whatever the
			        // success flag says.
			        source.Id = id;
		        });
        }
    }
}
