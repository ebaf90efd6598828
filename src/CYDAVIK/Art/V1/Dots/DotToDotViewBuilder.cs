/*
 * Builds and animates a dot-to-dot drawing view: it creates one view per dot from the document,
 * keeps a highlight circle over the current dot, and tweens a board object's position and scale.
 * Command objects reach it through the HandleOC overloads, which move the circle, recolour dots,
 * reset the board or open the end dialog. Two shared flags, m_isCircleOnPosition and
 * m_isBoardReadyToScale, make a pending board move wait until the circle's tween has finished.
 * BuildNewDocument must run before the other entry points, because it creates the circle and dot
 * views and subscribes the controller to DotCircleMoved.
 */
using System.Collections;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using DG.Tweening;
using CYDAVIK.Art.V1.EndDialog;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.Dots
{
    /// <summary>
    /// View builder for the dot-to-dot activity; every HandleOC overload returns 0.
    /// </summary>
    public class DotToDotViewBuilder : DrawingViewBuilder,
        IMonoListener<SetLevelDifficultyOC>,
        IMonoListener<EndActivityOC>,
        IMonoListener<PlayDrawingAnimationOC>,
        IMonoListener<PrepareToChangeActivityTypeOC>,
        IMonoListener<ChangeActivityToPaintingPagesOC>,
        IMonoListener<UpdateCurrentCircleAroundDotPositionOC>,
        IMonoListener<DotToDotChangeDotsColorOC>,
        IMonoListener<DotToDotChangeSingleDotColorOC>,
        IMonoListener<ScaleAndPositionBoardOC>
    {
        /// <summary>
        /// Used both as the board tween length and as the wait before the board is marked ready to
        /// scale again.
        /// </summary>
        private const float TWEEN_IN_DURATION = 0.4f;
        private const float CIRCLE_TWEEN_DURATION = 0.5f;

        /// <summary>
        /// Parent of all dot views; its localScale is copied onto each dot.
        /// </summary>
        [SerializeField] private GameObject m_dotViewContainer;
        [SerializeField] private GameObject m_circleContainer;
        [SerializeField] private GameObject m_dotPrefab;
        /// <summary>
        /// Used instead of m_dotPrefab when the document's dot shape is STAR.
        /// </summary>
        [SerializeField] private GameObject m_starPrefab;
        [SerializeField] private GameObject m_dotCirclePrefab;
        /// <summary>
        /// RectTransform that MoveAndScaleBoard tweens.
        /// </summary>
        [SerializeField] private GameObject m_scaleParentObject;
        /// <summary>
        /// Its localScale multiplies the scaler offset computed in SetScalerPosition.
        /// </summary>
        [SerializeField] private GameObject m_globalScaleParentObject;
        /// <summary>
        /// Placed by SetScalerPosition and hidden when the activity type changes.
        /// </summary>
        [SerializeField] private GameObject m_scalerObject;

        /// <summary>
        /// Kept in build order; dots are looked up by DotView.index through Find, not by list
        /// position.
        /// </summary>
        private List<DotView> m_dots = new List<DotView>();
        /// <summary>
        /// Created once, on the first BuildNewDocument, and reused for later documents.
        /// </summary>
        private GameObject m_circle;
        private float m_circleSpeed = 6f;
        /// <summary>
        /// True while a target rect is waiting to be applied or after a board tween has finished;
        /// MoveAndScaleBoard() clears it when it starts a tween.
        /// </summary>
        private bool m_isBoardReadyToScale = false;
        /// <summary>
        /// False while the circle tween runs; a pending board move only starts once this is true.
        /// </summary>
        private bool m_isCircleOnPosition = true;
        private Vector3 m_targetBoardScale;
        /// <summary>
        /// x and y are the board's target local position; width and height are its target scale.
        /// </summary>
        private Rect m_targetBoardRect;
        private DotToDotDocument.DotShapes m_dotShape;
        private Color m_baseDotColor = Color.blue;
        private Color m_activeDotColor = Color.red;
        [HideInInspector]
        public UnityAction<bool> DotCircleMoved;
        [HideInInspector]
        public UnityAction StartScalingAndMoving;
        /// <summary>
        /// Gates board moves in ScaleAndPositionBoardOC and OnCircleMoved; ResetBoardScaling clears
        /// it and SetLevelDifficultyOC sets it again.
        /// </summary>
        public bool isScalingNeeded { get; set; }

        public bool isCircleOnPosition
        {
            get { return m_isCircleOnPosition; }
            set { m_isCircleOnPosition = value; }
        }

        #region DrawingViewBuilder
        public override void BuildNewDocument(Document docBase)
        {
            var doc = docBase as DotToDotDocument;
            var ctrlr = DotToDotDrawingController.instance;
            base.BuildNewDocument(doc);
            CYDAVIK.Core.V1.Doodle.DrawingController.instance.IniDrawingTexture(doc);
            LayerViewSet.instance.GetLayerViewById(doc.baseLayerID).GetComponent<RectTransform>().SetAsLastSibling();
            m_dotShape = doc.dotShapes;

            // Clearing first stops dots from a previous document from staying alongside the new
            // ones.
            ClearAllDots();
            BuildDots(doc, m_baseDotColor);

            // Play starts at the lowest dot id, which also makes SetCirclePosition below snap the
            // circle rather than tween it.
            doc.currentDotIndex = doc.dots.GetMinId();
            m_circleSpeed *= UILayer.Find().GetComponent<Canvas>().scaleFactor;

            if (m_circle == null)
            {
                m_circle = Instantiate(m_dotCirclePrefab);
                m_circle.transform.SetParent(m_circleContainer.transform, false);
                // Visibility comes from the level info only when the circle is first created.
                m_circle.SetActive(doc.levelInfo.isVisibleDotHelper);
            }
            SetScalerPosition();

            SetCirclePosition(doc.currentDotIndex, doc);

            DotCircleMoved += ctrlr.OnDotCircleMoved;

            ctrlr.ChangeAutoDrawingState(doc.levelInfo.isClickNeeded);

            DotToDotActivityController.Find().CreateLevelSelector(doc.levelDifficultiesCount);
        }

        public override void OnLevelDifficultyChanged(int levelDifficulty)
        {
            Debug.LogError("ViewBuilder Dot To Dot OnLevelDifficultyChanged");
            LayerViewSet.instance.ClearActiveLayerTexture();
            DotToDotDrawingController.instance.ClearDrawingSurface();
        }

        /// <summary>
        /// Hides the active layer and shows it again after the next fixed update; a later
        /// SetCirclePosition runs StopAllCoroutines, which would cancel the reactivation.
        /// </summary>
        public void DeactiveActiveLayerGameObject()
        {
            var activeLayerView = LayerViewSet.instance.GetLayerViewById(LayerViewSet.instance.activeLayerId);
            activeLayerView.gameObject.SetActive(false);
            StartCoroutine(ActivateLayerView(activeLayerView.gameObject));
        }

        IEnumerator ActivateLayerView(GameObject activeLayer)
        {
            yield return new WaitForFixedUpdate();
            activeLayer.SetActive(true);
        }

        /// <summary>
        /// Marks the circle as moving and notifies listeners. For the document's first dot it
        /// places the circle at once; otherwise it tweens the circle there and reports arrival
        /// through OnCircleMoved.
        /// </summary>
        public void SetCirclePosition(int dotIndex, DotToDotDocument doc = null)
        {
            m_isCircleOnPosition = false;
            if (DotCircleMoved != null)
            {
                DotCircleMoved(m_isCircleOnPosition);
            }
            // Stops a pending MoveCircle so only the newest target counts; it also stops a board
            // coroutine that is still waiting to set m_isBoardReadyToScale, although the DOTween
            // tweens themselves keep running.
            StopAllCoroutines();
            // Callers that pass no document, such as the HandleOC path, always get the tween
            // branch.
            if (doc != null && dotIndex == doc.dots.GetMinId())
            {
                m_circle.transform.position = m_dots.Find(x => x.index == dotIndex).transform.position;
                m_isCircleOnPosition = true;
            }
            else
            {

                StartCoroutine(MoveCircle(m_dots.Find(x => x.index == dotIndex).transform.position, OnCircleMoved));
                // The tool helper goes to the previous dot, for example to dot 2 when dotIndex is
                // 3.
                if (dotIndex > 1)
                {
                    ToolViewHelper.instance.SetNewToolHelperPosition(m_dots.Find(x => x.index == dotIndex - 1).transform.position);
                }
            }
        }

        /// <summary>
        /// Offsets the scaler by half the space left inside the drawing area minus a 5-unit margin,
        /// scaled by the global parent: with a 1000x800 area, a 100x60 scaler and scale 1, the
        /// position is (447.5, 367.5).
        /// </summary>
        public void SetScalerPosition()
        {
            var scalerParentObjTransform = m_globalScaleParentObject.transform;
            var scalerRt = m_scalerObject.GetComponent<RectTransform>();
            var draconSizedeltaRect = CYDAVIK.Core.V1.Doodle.DrawingController.instance.gameObject.GetComponent<RectTransform>().sizeDelta;
            float targetX = ((draconSizedeltaRect.x - scalerRt.sizeDelta.x - 5f) / 2) * scalerParentObjTransform.localScale.x;
            float targetY = ((draconSizedeltaRect.y - scalerRt.sizeDelta.y - 5f) / 2) * scalerParentObjTransform.localScale.y;
            scalerRt.anchoredPosition = new Vector2(targetX, targetY);
        }

        public void SetActiveCircleAroundDot(bool state)
        {
            m_circle.SetActive(state);
        }

        /// <summary>
        /// Tweens the board back to position (0,0) and scale 1, then turns off further scaling.
        /// </summary>
        public void ResetBoardScaling()
        {
            StartScalingAndMoving();
            StartCoroutine(MoveAndScaleBoard(new Rect(0f, 0f, 1f, 1f)));
            isScalingNeeded = false;
        }
        #endregion

        #region DrawingViewBuillder Private Methods
        private void ClearAllDots()
        {
            foreach (var dot in m_dots)
            {
                DestroyObject(dot.gameObject);
            }
            m_dots.Clear();
        }

        /// <summary>
        /// Dot positions are in texture coordinates; subtracting half the document size centres
        /// them, so on a 1024x768 document a dot at (512,100) ends up at local (0,-284).
        /// </summary>
        private void BuildDots(DotToDotDocument doc, Color baseColor)
        {
            DotInfoContainer dots = doc.dots;
            DotToDotDrawingController ctrlr = transform.GetComponentInChildren<DotToDotDrawingController>();

            foreach (DotInfo d in dots.children.Values)
            {
                GameObject prefab = m_dotShape == DotToDotDocument.DotShapes.STAR ? m_starPrefab : m_dotPrefab;
                GameObject gmObj = Instantiate(prefab);
                DotView dv = gmObj.AddComponent<DotView>();
                m_dots.Add(dv);
                dv.index = d.id;
                dv.dotToDotDrawingController = ctrlr;
                dv.positionInTextureCoord = d.position;
                dv.positionInScreenCoord = DrawingController.instance.ConvertDotPositionToScreen(d.position);
                gmObj.transform.SetParent(m_dotViewContainer.transform, false);
                dv.transform.localScale = m_dotViewContainer.transform.localScale;
                dv.transform.localPosition = d.position - new Vector2(doc.width / 2, doc.height / 2);
                gmObj.name = "dot_" + d.id;
                // Each new dot goes in front of the earlier ones in sibling order, so in UI
                // drawing order the first-built dot ends up on top.
                gmObj.transform.SetAsFirstSibling();
                gmObj.GetComponent<Image>().color = baseColor;

            }
        }

        /// <summary>
        /// Uses the same centring as the dots, takes its scale from the layer prefab, and for
        /// hidden labels deactivates only the Text object.
        /// </summary>
        public override Text BuildNewLabel(Label label, int docWidth, int docHeight)
        {
            GameObject labelGameObject = Instantiate(m_defaulLabelPrefab);

            Text text = labelGameObject.GetComponentInChildren<Text>();
            labelGameObject.transform.SetParent(m_labelParent.transform);

            labelGameObject.transform.localScale = m_layerPrefab.transform.localScale;

            labelGameObject.transform.localPosition = label.position - new Vector3(docWidth / 2, docHeight / 2);

            text.text = label.text;
            text.color = label.color;
            labelGameObject.name = label.text;
            text.gameObject.SetActive(!label.isHided);

            return text;
        }

        private void ResetPencilPosition()
        {
            var activeRectTr = ActiveToolView.instance.transform;
            int minDotIndex = m_dots.Min(x => x.index);
            activeRectTr.localPosition = m_dots[minDotIndex].transform.position;
        }

        /// <summary>
        /// Restores the base colour on every dot and re-enables each DotView.
        /// </summary>
        private void ResetDotsStateAndParameters()
        {
            foreach (var dot in m_dots)
            {
                dot.GetComponent<Image>().color = m_baseDotColor;
                dot.enabled = true;
            }
        }

        private void HideDots()
        {
            foreach (var m_dot in m_dots)
            {
                m_dot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs only when the circle has arrived and a target is pending; clearing the ready flag
        /// makes repeated calls do nothing until the tween coroutine sets it again.
        /// </summary>
        private void MoveAndScaleBoard()
        {
            if (m_isCircleOnPosition && m_isBoardReadyToScale)
            {
                StartScalingAndMoving();
                StartCoroutine(MoveAndScaleBoard(m_targetBoardRect));
                m_isBoardReadyToScale = false;
            }
        }

        /// <summary>
        /// Each recolour happens at once and then yields one frame; an index with no matching dot
        /// makes Find return null and the color access throw.
        /// </summary>
        public IEnumerator ChangeConnectedDotsColorToActive(int dotIndexFirst, int dotIndexSecond)
        {
            m_dots.Find(x => x.index == dotIndexFirst).GetComponent<Image>().color = m_activeDotColor;
            m_dots.Find(x => x.index == dotIndexSecond).GetComponent<Image>().color = m_activeDotColor;
            yield return null;
        }

        public IEnumerator ChangeDotColorToActive(int dotIndex)
        {
            m_dots.Find(x => x.index == dotIndex).GetComponent<Image>().color = m_activeDotColor;
            yield return null;
        }

        /// <summary>
        /// DOKill cancels running board tweens so the new target takes over; the z scale reuses the
        /// rect width.
        /// </summary>
        private IEnumerator MoveAndScaleBoard(Rect tr)
        {
            RectTransform boardRect = m_scaleParentObject.GetComponent<RectTransform>();
            boardRect.DOKill();
            boardRect.DOLocalMove(new Vector2(tr.x, tr.y), TWEEN_IN_DURATION);
            boardRect.DOScale(new Vector3(tr.width, tr.height, tr.width), TWEEN_IN_DURATION);
            yield return new WaitForSeconds(TWEEN_IN_DURATION);
            m_isBoardReadyToScale = true;
        }

        /// <summary>
        /// Waits a frame, cancels any running circle tween, tweens for half a second, then calls
        /// the callback after the same delay.
        /// </summary>
        private IEnumerator MoveCircle(Vector3 targetPos, System.Action callback)
        {
            yield return null;
            m_circle.transform.DOKill();
            m_circle.transform.DOMove(targetPos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            callback();
            yield return null;
        }
        /// <summary>
        /// Reports the arrival and starts a board move that was deferred while the circle was
        /// moving.
        /// </summary>
        private void OnCircleMoved()
        {
            m_isCircleOnPosition = true;
            DotCircleMoved(m_isCircleOnPosition);
            if (m_isBoardReadyToScale && isScalingNeeded)
            {
                MoveAndScaleBoard();
            }
        }

        private IEnumerator ShowGameOverMessage(GameOverModal gmModal)
        {
            yield return new WaitForSeconds(0.3f);
            UILayer.Find().modalCanvas.SetActive(true);
            gmModal.Show();
        }

        /// <summary>
        /// Sets the scene's end-dialog blocker; cancel and both confirmation-close paths clear it
        /// again through OnCloseEndDialogs.
        /// </summary>
        private void ShowEndDialog()
        {
            var uiLayer = UILayer.Find();
            var ctrlr = GameObject.FindObjectOfType<DotToDotSceneController>();
            ctrlr.SetEndDialogBlocker(true);
            var modal = ArtActivityEndDilaog.Create(uiLayer, isActiveMakePuzzle: true);
            modal.Cancel = OnCloseEndDialogs;
            modal.ClosePrintConfirmationModal = OnCloseEndDialogs;
            modal.CloseSaveConfirmationModal = OnCloseEndDialogs;
            uiLayer.ShowModal(modal);
            modal.Show();
        }

        private void OnCloseEndDialogs()
        {
            var ctrlr = GameObject.FindObjectOfType<DotToDotSceneController>();
            ctrlr.SetEndDialogBlocker(false);
        }
        #endregion

        #region MonoController
        /// <summary>
        /// A state update toggles the circle and snaps it to the first-built dot; otherwise the
        /// circle moves only if dotIndex is below the number of dots.
        /// </summary>
        public float HandleOC(UpdateCurrentCircleAroundDotPositionOC command)
        {
            if (command.isStateUpdateNeeded)
            {
                SetActiveCircleAroundDot(command.isActive);
                m_circle.transform.position = m_dots[0].transform.position;
            }
            else if (command.dotIndex < m_dots.Count())
            {
                SetCirclePosition(command.dotIndex);
            }
            return 0.0f;
        }

        public float HandleOC(DotToDotChangeDotsColorOC command)
        {
            StartCoroutine(ChangeConnectedDotsColorToActive(command.firstDotIndex, command.secondDotIndex));
            return 0.0f;
        }

        public float HandleOC(DotToDotChangeSingleDotColorOC command)
        {
            StartCoroutine(ChangeDotColorToActive(command.dotIndex));
            return 0.0f;
        }

        /// <summary>
        /// Marks the circle as not positioned, so board moves wait until the circle next arrives.
        /// </summary>
        public float HandleOC(PlayDrawingAnimationOC command)
        {
            m_isCircleOnPosition = false;
            DotCircleMoved(m_isCircleOnPosition);
            return 0.0f;
        }

        /// <summary>
        /// ResetBoardScaling clears isScalingNeeded, so it is set back to true afterwards for the
        /// new level.
        /// </summary>
        public override float HandleOC(SetLevelDifficultyOC command)
        {
            ResetDotsStateAndParameters();
            ResetPencilPosition();
            ResetBoardScaling();
            isScalingNeeded = true;
            Resources.UnloadUnusedAssets();

            return 0.0f;
        }

        /// <summary>
        /// Stops coroutines before hiding the dot, label and scaler views so no circle or board
        /// callback runs afterwards.
        /// </summary>
        public float HandleOC(PrepareToChangeActivityTypeOC command)
        {
            StopAllCoroutines();
            SetActiveCircleAroundDot(false);
            ResetBoardScaling();
            m_labelParent.SetActive(false);
            m_dotViewContainer.SetActive(false);
            m_scalerObject.SetActive(false);

            return 0.0f;
        }

        public float HandleOC(ChangeActivityToPaintingPagesOC command)
        {
            // The second SetAsLastSibling call wins, leaving the previous active layer on top and
            // the base layer just below it.
            LayerViewSet.instance.GetLayerViewById(command.baseLayerId).GetComponent<RectTransform>().SetAsLastSibling();
            LayerViewSet.instance.GetLayerViewById(command.previousActiveLayerId).GetComponent<RectTransform>().SetAsLastSibling();

            return 0.0f;
        }

        /// <summary>
        /// Always stores the target. At level start it marks the circle as positioned and tries a
        /// move first. If the circle is still moving, the move is left for OnCircleMoved; otherwise
        /// it starts now.
        /// </summary>
        public float HandleOC(ScaleAndPositionBoardOC command)
        {
            m_targetBoardRect = command.targetPosition;
            if (isScalingNeeded)
            {
                if (command.isLevelBeginning)
                {
                    m_isCircleOnPosition = true;

                    DotCircleMoved(m_isCircleOnPosition);
                    MoveAndScaleBoard();
                }
                if (!m_isCircleOnPosition)
                {
                    m_isBoardReadyToScale = true;
                }
                else
                {
                    m_isBoardReadyToScale = true;
                    MoveAndScaleBoard();
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Opens the end-of-activity dialog.
        /// </summary>
        public float HandleOC(EndActivityOC command)
        {
            ShowEndDialog();

            return 0.0f;
        }

        protected override void OnDestroy()
        {
            LayerView[] layerViews = LayerViewSet.instance.GetAllLayers().ToArray();
            foreach(LayerView lv in layerViews)
            {
                lv.texture = null;
            }
            foreach(LayerView lv in layerViews)
            {
                Object.Destroy(lv.texture);
            }

            base.OnDestroy();
        }
        #endregion
    }
}
