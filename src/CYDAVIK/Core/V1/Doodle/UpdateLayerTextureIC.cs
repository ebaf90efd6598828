/*
 * Undoable command that replaces a layer's texture together with its rect and textureRect, storing
 * the previous values on the command for undo. The target layer id accepts -1 for the selected
 * layer, and int.MinValue or int.MaxValue for the lowest or highest id, resolved on the first
 * Execute. The texture attributes tell the framework which texture to destroy on release: the new
 * one if the command ends undone, the old one if it ends executed.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
    public class UpdateLayerTextureIC : InputCommand
    {
        public Rect rect;
        /// <summary>
        /// The fields ending in Old are filled by Execute from the layer and written back by
        /// UnExecute.
        /// </summary>
        public Rect rectOld;
        public Rect textureRect;
        public Rect textureRectOld;

        public UpdateLayerTextureIC()
        {
        }

        public UpdateLayerTextureIC(Texture2D newLayerTexture, int origLayerId, Rect rect, Rect textureRect)
        {
            this.newLayerTexture = newLayerTexture;
            this.origLayerId = origLayerId;
            this.rect = rect;
            this.textureRect = textureRect;
        }


        public int origLayerId { get; set; }


        [DestroyImmediateIfCommandReleaseUnExecuted]
        public Texture2D newLayerTexture { get; set; }

        [DestroyImmediateIfCommandReleaseExecuted]
        public Texture2D oldActivelayerTexture { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }


        /// <summary>
        /// Destroys the replaced texture and then runs the base release.
        /// </summary>
        public override void ReleaseMemory()
        {
            GameObject.Destroy(oldActivelayerTexture);
            base.ReleaseMemory();
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {

            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();

                // Each resolved id overwrites origLayerId, so a redo targets the same layer.
                if (origLayerId == -1)
                {
                    origLayerId = document.selectedLayerId;
                }

                if (origLayerId == int.MinValue)
                {
                    origLayerId = document.layers.GetMinId();
                }

                if (origLayerId == int.MaxValue)
                {
                    origLayerId = document.layers.GetMaxId();
                }
                
            

            // The layer is used without a null check, so the resolved id must exist.
            var layer = document.layers.GetById(origLayerId);
            oldActivelayerTexture = layer.texture;
            // If the new texture is already on the layer, there is no separate old texture to
            // keep. The reference is cleared so that releasing the command does not destroy the
            // texture still in use; the warning appears only when the document keeps history.
            if (newLayerTexture == layer.texture)
            {
                if (modelBase.activeDocument.maxCommandInHistory > 0)
                {
                    Debug.LogWarning("You try to set same texture it may be error");
                }
                oldActivelayerTexture= null;   
            }

            rectOld = layer.rect;
            textureRectOld = layer.textureRect;
            layer.rect = rect;
            layer.textureRect = textureRect;

            layer.texture = newLayerTexture;

            var result = new List<OutputCommand>();
            result.Add(new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect));

            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();
            var layer = document.layers.GetById(origLayerId);
            // When no old texture was kept, the new one stays on the layer, matching the case
            // where Execute set the same texture.
            layer.texture = oldActivelayerTexture != null ? oldActivelayerTexture : newLayerTexture;
            layer.rect = rectOld;
            layer.textureRect = textureRectOld;

            var result = new List<OutputCommand>();
            // Renames whichever texture ends up on the layer, marking it as restored by undo.
            layer.texture.name = "unexecute";
            result.Add(new UpdateLayerTextureOC(origLayerId, layer.texture, layer.rect, layer.textureRect));
            return result;
        }
    }
}
