/*
 * Display-side glossary data. ParsePayloadToData fills it from the server payload, and each
 * UIGlossaryCell reads one JsonGlossaryElement.
 */
using UnityEngine;

namespace CYDAVIK.Glossary.V1.JSON
{
    public class JsonGlossary
    {
        public string GlossaryTitle;
        public JsonGlossaryElement[] Elements;
    }

    public class JsonGlossaryElement
    {
        public string Id;
        public string Word;
        public string Definition;
        public string Defsound;
        public string[] Images;
        /// <summary>
        /// Cells use only this path's file name to load the picture from the asset bundle.
        /// </summary>
        public string image;
        public string wordsnd;
        public string pronounce;
        public string Example;
    }
}
