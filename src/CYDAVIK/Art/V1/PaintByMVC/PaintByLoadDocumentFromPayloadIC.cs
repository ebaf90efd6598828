/*
 * Input command that builds a PaintByDocument from an activity payload and one asset bundle, then
 * emits the commands that create its layers and start the activity. Execute first tries to read an
 * "offsets" JSON asset that maps asset names without extension to positions. When present, its
 * "OriginalSize" entry sets the document size and each image is placed at its own offset;
 * otherwise the background texture's size is used. Piece layers get consecutive ids from 0, the
 * outline gets 299, and a transparent full-size layer gets 300.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Doozy.Toolkit.Audio;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{

    public class PaintByLoadDocumentFromPayloadIC : CreateNewDrawingDocumentIC
    {
        public Texture2D mainTexture { get; set; }

        public StartPaintByActivityPayload<PaintByLevel> payload { get; set; }

        /// <summary>
        /// Execute tests this public field, not the asset, so offsets assigned before Execute also
        /// count as found.
        /// </summary>
        public Dictionary<string, Vector2> offsets;

        private Vector2 m_docSize;
        private bool m_offsetsFileFound = false;
        private int m_difficulty;
        private string bundleId;

        public PaintByLoadDocumentFromPayloadIC()
        {

        }

        /// <summary>
        /// The bundle key is read from the activity controller at construction. The parameterless
        /// constructor leaves the bundle key and payload unset.
        /// </summary>
        public PaintByLoadDocumentFromPayloadIC(StartPaintByActivityPayload<PaintByLevel> payload, int difficulty = 0)
        {
            this.payload = payload;
            m_difficulty = difficulty;
            bundleId = PaintByActivityController.Find().cidBundleKey;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as PaintByModel;
            var doc = new PaintByDocument();
            var offsetsFile = ActivityBundleLoader.Instance.GetAsset<TextAsset>(bundleId, "offsets");

            if (offsetsFile != null)
            {
                offsets = new Dictionary<string, Vector2>(JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsFile.text));
            }

            if (offsets != null)
            {
                m_offsetsFileFound = true;
                // "OriginalSize" must be present once offsets exist, or the dictionary indexer
                // throws.
                m_docSize = offsets["OriginalSize"];
            }

            // This fills doc.level, which the following lines read, so it must run first.
            InitPaintByDocument(doc);
            model.activeDocument = doc;

            var levelInfo = doc.level;

            if (m_offsetsFileFound)
            {
                doc.width = (int)m_docSize.x;
                doc.height = (int)m_docSize.y;
            }
            else
            {
                doc.width = levelInfo.backgroundImage.texture.width;
                doc.height = levelInfo.backgroundImage.texture.height;
            }

            doc.palette = levelInfo.palette;
            // The first palette entry starts as the active color.
            doc.palette.ActiveColorId = 0;
            List<OutputCommand> outputs = new List<OutputCommand>();

            var index = 0;
            // index advances only for non-null entries, so piece layer ids stay consecutive even
            // when entries are skipped.
            foreach (var layerInfo in levelInfo.layersInfo)
            {
                if (layerInfo == null)
                {
                    continue;
                }
                var input = layerInfo.CreateCroppedLayer(index);

                index++;
                outputs.AddRange(input.Invoke(model));
            }

            // The clear layer matches the document size exactly and is blitted with
            // Blitter.ClearTexture before it is used.
            Texture2D tex = new Texture2D(doc.width, doc.height, TextureFormat.ARGB32, false);
            Blitter.Blit(Blitter.ClearTexture, tex);

            var clearLayer = new AddLayerIC(tex, false, 300);
            clearLayer.customLayerRect = new Rect(0, 0, doc.width, doc.height);

            var outlineImageLayer = levelInfo.outlineImage.CreateCroppedLayer(299);

            outputs.AddRange(clearLayer.Invoke(model));
            outputs.AddRange(outlineImageLayer.Invoke(model));

            // StartActivityIC is invoked last, after every layer command has run against the
            // model.
            outputs.AddRange(new StartActivityIC().Invoke(model));

            return outputs;
        }

        /// <summary>
        /// Builds an add-layer command at the piece's offset, sized to its texture.
        /// </summary>
        private AddLayerIC CreateCroppedLayer(LayerInfo layerInfo, int index)
        {
            var layer = new AddLayerIC(layerInfo.texture, false, index);
            layer.customLayerRect = new Rect(layerInfo.offset.x, layerInfo.offset.y, layerInfo.texture.width, layerInfo.texture.height);
            return layer;
        }

        private void InitPaintByDocument(PaintByDocument doc)
        {
            doc.palette = new ColorInfoContainer();
            doc.layers = new LayerContainer();
            doc.InitHistory();
            doc.level = CreateOneLevelInfo(doc, payload.m_engineInfo.m_contentInfo);

        }

        /// <summary>
        /// Asset names drop everything from the first '.', so "bg.png" becomes "bg" and "a.b.png"
        /// becomes "a". With offsets, each name must be a key in the offsets dictionary.
        /// </summary>
        private PaintByLevelInfo CreateOneLevelInfo(PaintByDocument doc, PaintByContentInfo<PaintByLevel> level)
        {
            PaintByLevelInfo paintLevelInfo = new PaintByLevelInfo();
            paintLevelInfo.id = m_difficulty;
            var bgName = level.m_backgroundImagePath.Split('.')[0];
            var outlineName = level.m_backgroundImageOutlinePath.Split('.')[0];

            if (m_offsetsFileFound)
            {
                paintLevelInfo.backgroundImage = new LayerInfo(ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, bgName), offsets[bgName]);
                paintLevelInfo.outlineImage = new LayerInfo(ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, outlineName), offsets[outlineName]);
            }
            else
            {
                paintLevelInfo.backgroundImage = new LayerInfo(ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, bgName));
                paintLevelInfo.outlineImage = new LayerInfo(ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, outlineName));
            }

            paintLevelInfo.colorIndexesForLayer = CreateColorIndexes(level.m_paintingPieces);
            paintLevelInfo.palette = CreatePallet(level.m_colorKeys);
            paintLevelInfo.layers = doc.layers;
            paintLevelInfo.layersInfo = GetTextures(level.m_paintingPieces);
            // The difficulty is used as a string key, so difficulty 2 reads the "2" entry of
            // m_levelInfo.
            paintLevelInfo.allowIncorrect = level.m_levelInfo[paintLevelInfo.id.ToString()].m_allowIncorrectFill;

            return paintLevelInfo;
        }

        /// <summary>
        /// Pieces whose texture is missing from the bundle are skipped, the same rule GetTextures
        /// uses, so index n in both lists refers to the same piece. The 1-based color key becomes
        /// 0-based, so key 3 is stored as 2.
        /// </summary>
        public List<int> CreateColorIndexes(PaintingPiece[] paintingPieces)
        {
            List<int> colorIndexes = new List<int>();
            foreach (PaintingPiece paintingPiece in paintingPieces)
            {
                if (ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, paintingPiece.m_imagePath.Split('.')[0]) == null)
                {
                    continue;
                }
                colorIndexes.Add(paintingPiece.m_colorKey - 1);
            }

            return colorIndexes;
        }

        /// <summary>
        /// Color ids follow the dictionary's enumeration order: 0 for the first entry, then 1, and
        /// so on, taken from the running count.
        /// </summary>
        public ColorInfoContainer CreatePallet(Dictionary<string, ColorKey> m_colorKeys)
        {
            ColorInfoContainer pallet = new ColorInfoContainer();

            foreach (var colorKey in m_colorKeys)
            {
                Color color = DecimalToColor(colorKey.Value.m_value);

                pallet.Add(new ColorInfo(pallet.count, color, colorKey.Value.m_label, colorKey.Value.m_labelAudioPath));
            }

            pallet.ActiveColorId = 0;

            return pallet;
        }

        /// <summary>
        /// Builds bare layers holding only the textures of pieces found in the bundle, without
        /// offsets or ids.
        /// </summary>
        public LayerContainer CreateLayers(PaintingPiece[] m_paintingPieces)
        {
            LayerContainer layerContainer = new LayerContainer();

            foreach (PaintingPiece paintingPiece in m_paintingPieces)
            {

                Texture2D texture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, paintingPiece.m_imagePath.Split('.')[0]);

                if (texture != null)
                {
                    Layer layer = new Layer();
                    layer.texture = texture;
                    layerContainer.Add(layer);
                }
            }

            return layerContainer;
        }

        /// <summary>
        /// Keeps only pieces whose texture loads. With offsets, each such piece name must be a key
        /// in the offsets dictionary.
        /// </summary>
        private List<LayerInfo> GetTextures(PaintingPiece[] m_paintingPieces)
        {
            List<LayerInfo> layers = new List<LayerInfo>();

            foreach (PaintingPiece paintingPiece in m_paintingPieces)
            {
                var name = paintingPiece.m_imagePath.Split('.')[0];
                Texture2D texture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(bundleId, name);

                if (texture != null)
                {

                    if (m_offsetsFileFound)
                    {
                        var offset = offsets[name];
                        layers.Add(new LayerInfo(texture, offset));
                    }
                    else
                    {
                        layers.Add(new LayerInfo(texture));
                    }
                }
            }

            return layers;
        }

        /// <summary>
        /// Reads a packed 0xRRGGBB integer and ignores bits above 24. For example, 16744448
        /// (0xFF8000) gives r=255, g=128, b=0, which is about (1, 0.502, 0). The division is in
        /// float because the channels are floats.
        /// </summary>
        private Color DecimalToColor(int value)
        {
            float b = value & 255;
            float g = (value >> 8) & 255;
            float r = (value >> 16) & 255;

            return new Color(r / 255, g / 255, b / 255);
        }

    }
}
