/*
 * Builds a dot-to-dot drawing document from an activity payload and its asset bundle, then returns
 * the commands that show it. The payload constructor loads the main texture from the bundle and
 * reads an "offsets" JSON that places textures on a canvas. When that asset is missing, or the
 * caller passes the texture in, standard mode puts everything at the origin at the main texture's
 * size. Execute fixes the document size first, because the dot and label loaders mirror Y against
 * it. It then fills dots, labels, overlay layers and levels, adds the main texture as the base
 * layer and selects the starting tool and colors.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using Newtonsoft.Json;
using System.Linq;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotLoadDocumentFromPayloadIC : CreateNewDrawingDocumentIC
    {
        /// <summary>
        /// Bundle key read from the activity controller at construction; every bundle lookup in
        /// this class uses it.
        /// </summary>
        private string m_cidBundleKey;

        public DotToDotLoadDocumentFromPayloadIC()
        {

        }

        /// <summary>
        /// The background image path is both the bundle key for the main texture and
        /// mainTextureName, which is later the key into the offsets map. InitializeOffsetInfo runs
        /// last and chooses offset or standard mode.
        /// </summary>
        public DotToDotLoadDocumentFromPayloadIC(StartDotsActivityPayload<DotsLevel> payload)
        {
            m_cidBundleKey = DotToDotActivityController.Find().cidBundleKey;
            
            this.payload = payload;
            activity = new DotsActivity(payload);

            mainTexture = ActivityBundleLoader.Instance.GetAsset<Texture2D>(m_cidBundleKey, activity.m_backgroundImagePath);
            mainTextureName = activity.m_backgroundImagePath;
            mainTextureSize = new Vector2(mainTexture.width, mainTexture.height);
            InitializeDotShapesMap();
            InitializeOffsetInfo();
        }

        /// <summary>
        /// The caller supplies the texture, so standard mode is forced and no offsets are read.
        /// mainTextureName stays unset, and only offset mode looks it up.
        /// </summary>
        public DotToDotLoadDocumentFromPayloadIC(StartDotsActivityPayload<DotsLevel> dotsPayload,
            Texture2D mainTexture)
        {
            m_cidBundleKey = DotToDotActivityController.Find().cidBundleKey;
            payload = dotsPayload;
            activity = new DotsActivity(dotsPayload);
            this.mainTexture = mainTexture; // Загружаем основную текстуру
            useStandartMode = true;
            InitializeDotShapesMap();
        }

        public string mainTextureName { get; set; }
        
        public Vector2 mainTextureSize { get; set; }

        public Vector2 docSize { get; set; }

        public Texture2D mainTexture { get; set; }

        public Texture2D[] setOfMasks { get; set; }

        public StartDotsActivityPayload<DotsLevel> payload { get; set; }

        public DotsActivity activity { get; set; }

        public Dictionary<string, DotToDotDocument.DotShapes> dotShapes { get; set; }
        
        /// <summary>
        /// Canvas positions keyed by texture name, plus an "OriginalSize" entry that holds the
        /// document size. It is left null when standard mode is chosen.
        /// </summary>
        public Dictionary<string, Vector2> offsetInfo { get; set; }

        public bool useStandartMode { get; set; }

        private void InitializeDotShapesMap()
        {
            dotShapes = new Dictionary<string, DotToDotDocument.DotShapes>();
            dotShapes.Add("dot", DotToDotDocument.DotShapes.DOT);
            dotShapes.Add("star", DotToDotDocument.DotShapes.STAR);
        }

        /// <summary>
        /// Resets to offset mode, then falls back to standard mode when the bundle has no "offsets"
        /// text asset.
        /// </summary>
        public void InitializeOffsetInfo()
        {
            useStandartMode = false;
            var offsetsAsset = ActivityBundleLoader.Instance.GetAsset<TextAsset>(m_cidBundleKey, "offsets");
            if (offsetsAsset == null)
            {
                useStandartMode = true;
                return;
            }

            offsetInfo = new Dictionary<string, Vector2>(
                JsonConvert.DeserializeObject<Dictionary<string, Vector2>>(offsetsAsset.text)
            );

            if (offsetInfo == null)
            {
                Debug.LogError("Can't parse offsets!");
            }
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            var model = modelBase as DotToDotModel;
            var doc = new DotToDotDocument();

            // Takes the size from "OriginalSize" when offsets are in use, otherwise from the main
            // texture. docSize is stored because the JSON loaders below read it.
            if (!(useStandartMode) && offsetInfo != null)
            {
                docSize = offsetInfo["OriginalSize"];
                doc.width = (int) docSize.x;
                doc.height = (int) docSize.y;
            }
            else
            {
                doc.width = mainTexture.width;
                doc.height = mainTexture.height;
                
                docSize = new Vector2(doc.width, doc.height);
            }

            // The document is attached to the model before loading. LoadDataFromJson must run
            // before the difficulty line because it fills model.levels.
            InitDotToDotDocument(doc, (int) docSize.x, (int) docSize.y);

            model.activeDocument = doc;
            LoadDataFromJsonWithoutDots(doc, (int) docSize.x, (int) docSize.y);
            LoadDataFromJson(doc, model);
            model.activeDocument.currentLevelDifficulty = model.levels.GetMinId();

            doc.currentDotIndex = doc.dots.GetMinId();

            var result = new List<OutputCommand>();


            // In offset mode the base layer goes to the main texture's stored position, otherwise
            // to the origin. For example, an offset of (40, 60) gives a rect at (40, 60) with the
            // texture's own width and height.
            var pos = Vector2.zero;
            if (!useStandartMode)
            {
                pos = offsetInfo[mainTextureName];
            }

            Rect targetCaravasRect =
                new Rect(pos.x, pos.y, mainTexture.width, mainTexture.height);

            result.AddRange(new AddLayerIC(mainTexture, targetCaravasRect).Invoke(model)); //Add base layer
            // Takes the id of whichever layer is active once AddLayerIC has run.
            doc.baseLayerID = doc.GetActiveLayer().id;

            // Selects tool 0 and sets color slots 0 and 1 to red and blue before the activity
            // starts; the outputs are appended in this order.
            result.AddRange(new SelectToolIC(0).Invoke(model));
            result.AddRange(new SelectColorIC(0, Color.red).Invoke(model));
            result.AddRange(new SelectColorIC(1, Color.blue).Invoke(model));
            result.AddRange(new StartActivityIC().Invoke(model));

            return result;
        }

        /// <summary>
        /// Starts from empty dot and label containers and a palette; LoadDataFromJson later
        /// replaces the dots and labels with payload data.
        /// </summary>
        public void InitDotToDotDocument(DotToDotDocument doc, int width, int height)
        {
            ClearChildren();
            InitTestDrawingDocument(doc, width, height);
            doc.dots = new DotInfoContainer();
            doc.labels = new LabelContainer();
            doc.dots.TestInit();
            doc.palette = CreateTestPallet();
        }

        public Document LoadDataFromJsonWithoutDots(DotToDotDocument doc, int width, int height)
        {
            InitTestDrawingDocument(doc, width, height);
            doc.palette = CreateTestPallet();
            doc.dotShapes = SpecifyDotShapeFromJson();
            return doc;
        }

        /// <summary>
        /// The highest layer id becomes the selected layer and the lowest dot id becomes the
        /// current dot.
        /// </summary>
        public Document LoadDataFromJson(DotToDotDocument doc, DotToDotModel model)
        {
            doc.dots = CreateDotsFromJson();
            doc.labels = CreateLabelsFromJson();
            doc.layers = CreateLayersFromJson();
            model.levels = CreateLevelInfoFromJson();

            doc.selectedLayerId = doc.layers.GetMaxId();
            doc.currentDotIndex = doc.dots.GetMinId();

            return doc;
        }

        // Load JSON and Create new instances for Dots

        public DotInfoContainer CreateDotsFromJson()
        {
            // Dot ids run from 0 in payload order. Y is mirrored against the document height: with
            // docSize.y 1024, an m_pointY of 100 becomes 924.
            var count = 0;
            Debug.Log("Placing dots");
            var dots = new DotInfoContainer();

            var jsonDots = payload.m_engineInfo.m_contentInfo.m_dots;
            foreach (var dot in jsonDots)
            {
                dots.Add(new DotInfo(count++,
                    new Vector2(dot.m_pointX, (int) docSize.y - dot.m_pointY)));
            }

            Debug.Log("Dots are placed");
            return dots;
        }

        /// <summary>
        /// Only "dot" and "star" are mapped, so any other point style throws KeyNotFoundException.
        /// </summary>
        public DotToDotDocument.DotShapes SpecifyDotShapeFromJson()
        {
            DotToDotDocument.DotShapes result;
            var json = payload.m_engineInfo.m_contentInfo.m_pointStyle;
            result = dotShapes[json];
            return result;
        }

        public LabelContainer CreateLabelsFromJson()
        {
            var count = 0;
            Debug.Log("Placing labels");
            var labels = new LabelContainer();

            // Creates one label per payload dot, with Y mirrored the same way as the dots.
            var jsonDots = payload.m_engineInfo.m_contentInfo.m_dots;
            foreach (var dot in jsonDots)
            {
                labels.Add(new Label(dot.m_label,
                    new Vector2(dot.m_labelX, (int) docSize.y - dot.m_labelY)));
                count++;
            }

            Debug.Log("Labels are placed");
            return labels;
        }

        public LayerContainer CreateLayersFromJson()
        {
            Debug.Log("Placing layers");
            var layers = new LayerContainer();
                
            
            // gets overlay texture names
            var overlayTextureCount = payload.m_engineInfo.m_contentInfo.m_colorGuide.Count;

            var overlayTextureList = new List<Texture2D>(overlayTextureCount);
            var overlayTextureOffsetList = new List<Vector2>(overlayTextureCount);

            var overlayTextureNames = new List<string>(overlayTextureCount);

            for (var i = 0; i < overlayTextureCount; i++)
            {
                // The part before the first '.' names both the bundle texture and its offsets
                // entry; for example, "guide.png" becomes "guide".
                overlayTextureNames.Add(payload.m_engineInfo.m_contentInfo.m_colorGuide[i].Split('.')[0]);
            }
            
            for (var i = 0; i < overlayTextureCount; i++)
            {
                var layerTexture =
                    ActivityBundleLoader.Instance.GetAsset<Texture2D>(m_cidBundleKey, overlayTextureNames[i]);
                overlayTextureList.Add(layerTexture);

                // In offset mode every overlay name must be a key in offsetInfo or the lookup
                // throws. The texture and offset lists stay index-aligned.
                if (!(useStandartMode))
                {
                    var offset = offsetInfo[overlayTextureNames[i]];
                    overlayTextureOffsetList.Add(offset);
                }
            }

            if (!(useStandartMode))
            {
                for (var i = 0; i < overlayTextureCount; i++)
                {
                    var tex = overlayTextureList[i];

                    var offset = overlayTextureOffsetList[i];
                    var x = offset.x;
                    var y = overlayTextureOffsetList[i].y;

                    layers.Add(
                        Layer.CreateLayer(new Rect(x, y, tex.width, tex.height),
                            tex, Color.black, true));
                }
            }
            else
            {
                foreach (var tex in overlayTextureList)
                {
                    layers.Add(
                        Layer.CreateLayer(new Rect(0, 0, tex.width, tex.height),
                            tex, Color.black, true));
                }
            }

            Debug.Log("Layers are placed");
            return layers;
        }

        public LevelInfoContainer CreateLevelInfoFromJson()
        {
            var count = 0;
            Debug.Log("Adding level details");
            var levels = new LevelInfoContainer();

            var levelsInfo = payload.m_engineInfo.m_contentInfo.m_levelInfo;
            // Sorts levels by numeric key, so "1", "2", "10" keep that order rather than string
            // order. A non-numeric key makes int.Parse throw, and ids are reassigned from 0.
            var orderedLevels = levelsInfo.OrderBy(x => int.Parse(x.Key));

            foreach (var level in orderedLevels)
            {
                levels.Add(new LevelInfo(count++,
                    level.Value.m_autoDraw,
                    level.Value.m_visibleDot));
            }

            Debug.Log("Finished loading level details");
            return levels;

        }
    }
}
