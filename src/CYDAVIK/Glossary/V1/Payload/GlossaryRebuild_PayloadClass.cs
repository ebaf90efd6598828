/*
 * Data shapes for the glossary server response, which extends WebServices.V1.Payload.
 * ParsePayloadToData reads content_info.title and, for each Word, its text, its image and sound
 * paths and context.example.
 */
using System.Collections;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;

namespace CYDAVIK.Glossary.V1.Payload
{
    public class Context
    {
        public string example;
        public string sound_path;

    }

    public class Word
    {
        public int id;
        public string word;
        public string definition;
        public string image_path;
        public string image_description;
        public string word_sound_path;
        public string definition_sound_path;
        /// <summary>
        /// Must not be null and must have a non-null example, because ParsePayloadToData calls
        /// Replace on context.example.
        /// </summary>
        public Context context;


    }

    public class ContentInfo
    {
        public int activity_id;
        public string title;
        /// <summary>
        /// Read in order, so cells appear top to bottom in the order of this list.
        /// </summary>
        public IList<Word> words;

    }

    public class Package
    {
        public string m_packageName;
        public bool m_isRequired;
        public bool m_loadAsync;
        public int m_priority;
        public int m_version;

        public long m_crc;
        public int m_packageType;
        public int m_bundleType;
    }

    public class Manifest
    {
        public IList<Package> packages;
    }

    public class BundleInfo
    {
        public Manifest manifest;
    }

    public class UnityBundleInfo
    {
        public Dictionary<string, string> bundle_paths;
        public Dictionary<string, BundleInfo> bundle_info;
    }

    public class GetGlossaryInfoPayload : WebServices.V1.Payload
    {
        public ContentInfo content_info;
        public UnityBundleInfo unity_bundle_info;
    }
}
