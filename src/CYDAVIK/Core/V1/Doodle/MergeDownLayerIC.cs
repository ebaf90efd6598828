/*
 * Undoable command that merges a layer into the one below it. Execute builds one merged layer from
 * the pair, gives it the upper layer's z-order, swaps it in for both originals and selects it.
 * UnExecute removes the merged layer and puts both originals back, selecting the upper one. The
 * three layer fields keep the objects alive across undo and redo, and their attributes mark which
 * of them the framework destroys when the command is released in the executed or the unexecuted
 * state.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;


namespace CYDAVIK.Core.V1.Doodle
{
    public class MergeDownLayerIC : InputCommand
    {
        private int m_layerAboveId;

        /// <summary>
        /// Built on the first execution and reused on redo, so the merged layer keeps the same id
        /// across undo and redo; it is destroyed on release only when the command ends undone and
        /// the layer is out of the document.
        /// </summary>
        [DestroyImmediateIfCommandReleaseUnExecuted]
        private Layer m_mergedLayer;

        /// <summary>
        /// After a merge the originals are held only by this command, so they are destroyed when it
        /// is released while still executed.
        /// </summary>
        [DestroyImmediateIfCommandReleaseExecuted]
        private Layer m_oldLayerAbove;

        [DestroyImmediateIfCommandReleaseExecuted]
        private Layer m_oldLayerBelow;

        public MergeDownLayerIC()
        {
        }

        /// <param name="layerId"> any valid layerId or -1 id selected layer</param>
        public MergeDownLayerIC(int layerId)
        {
            m_layerAboveId = layerId;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, m_layerAboveId);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();
            var result = new List<OutputCommand>();

            // A negative id such as -1 is replaced with the selected layer, and the field is
            // overwritten, so a redo targets the same layer even if the selection has changed
            // since.
            if (m_layerAboveId < 0)
            {
                m_layerAboveId = document.selectedLayerId;
            }

            m_oldLayerAbove = document.layers.GetById(m_layerAboveId);
            m_oldLayerBelow = document.layers.GetLayerBelow(m_layerAboveId);

            // A missing target layer or a missing layer below makes the command a no-op with an
            // empty output list.
            if (m_oldLayerAbove == null || m_oldLayerBelow == null)
            {
                return result;
            }

            if (m_oldLayerAbove.id == m_oldLayerBelow.id)
            {
                UnityEngine.Debug.LogError("Layer error");
                return result;
            }

            // On redo the stored merged layer is reused instead of merging again.
            if (m_mergedLayer == null)
            {
                m_mergedLayer = Layer.MergeTwoLayers(m_oldLayerAbove, m_oldLayerBelow);
                // The merged layer takes the upper layer's z-order, so it sits where the upper
                // layer was.
                m_mergedLayer.zOrder = m_oldLayerAbove.zOrder;
            }

            document.selectedLayerId = m_mergedLayer.id;
            document.layers.Add(m_mergedLayer);

            document.layers.DeleteChildById(m_oldLayerAbove.id);
            document.layers.DeleteChildById(m_oldLayerBelow.id);


            // Views receive an add for the merged layer sized to the document, deletes for both
            // originals, and finally the new selection.
            result.Add(new AddLayerOC(m_mergedLayer, document.width, document.height));
            result.Add(new DeleteLayerOC(m_oldLayerAbove.id));
            result.Add(new DeleteLayerOC(m_oldLayerBelow.id));
            result.Add(new SelectLayerOC(document.selectedLayerId));


            return result;
        }

        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var model = modelBase as DrawingModel;
            var document = model.GetDrawingDocument();
            var result = new List<OutputCommand>();

            // When no layer below was found, Execute changed nothing, so undo returns an empty
            // list.
            if (m_oldLayerBelow == null)
            {
                return result;
            }

            // Undo selects the upper original, the layer the merge started from.
            document.selectedLayerId = m_oldLayerAbove.id;

            document.layers.DeleteChildById(m_mergedLayer.id);
            document.layers.Add(m_oldLayerAbove);
            document.layers.Add(m_oldLayerBelow);

            result.Add(new DeleteLayerOC(m_mergedLayer.id));
            result.Add(new AddLayerOC(m_oldLayerAbove, document.width, document.height));
            result.Add(new AddLayerOC(m_oldLayerBelow, document.width, document.height));

            result.Add(new SelectLayerOC(document.selectedLayerId));

            return result;
        }
    }
}
