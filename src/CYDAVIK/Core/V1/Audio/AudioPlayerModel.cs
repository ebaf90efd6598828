/*
 * Audio player model whose test factory sets a fresh AudioPlayerDocument as the active document,
 * and which names that document type as its recommended one.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using System;

namespace CYDAVIK.Core.V1.Audio
{
    public class AudioPlayerModel : Model
    {
        public static AudioPlayerModel Test_Create()
        {
            AudioPlayerModel model = new AudioPlayerModel();

            model.activeDocument = AudioPlayerDocument.CreateWithoutSerialization();

            return model;
        }

        public override Type GetRecomendedDocumentType()
        {
            return typeof(AudioPlayerDocument);
        }
    }
}
