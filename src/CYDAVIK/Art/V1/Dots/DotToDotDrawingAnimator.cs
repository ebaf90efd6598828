/*
 * Replays a drawing stroke procedurally. A PlayDrawingAnimationOC stores the animation data and
 * start time and begins a stroke at the start point in texture coordinates. The SetPosition and
 * OnAnimationEnd overrides then move the marker and extend or finish the stroke. A difficulty
 * change or queue reset interrupts playback, which clears the drawing surface; Start must run
 * before any command arrives, since it looks up the controller, builder and scale object.
 */
using UnityEngine;

using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotDrawingAnimator : ProceduralAnimator,
		IMonoListener<SetLevelDifficultyOC>,
		IMonoListener<PlayDrawingAnimationOC>,
		IMonoListener<ResetCommandQueueOC>
	{
		private const string SCALE_OBJECT_NAME = "LocalScaleParentObject";

		private DotToDotDrawingController m_drawController;
		private DotToDotViewBuilder m_ddViewBuilder;

		private RectTransform m_scalerTransform;

		void Awake()
		{
			m_myTransform = transform;
		}

		// Use this for initialization
		void Start()
		{
			m_drawController = View.instance.GetComponentInChildren<DrawingController>() as DotToDotDrawingController;
			m_ddViewBuilder = View.instance.GetComponentInChildren<ViewBuilder>() as DotToDotViewBuilder;
			m_scalerTransform = GameObject.Find(SCALE_OBJECT_NAME).gameObject.transform.GetComponent<RectTransform>();
		}

		// Update is called once per frame
		void Update()
		{
			UpdateAnimation();
		}

		// IMonoListener
		public float HandleOC(SetLevelDifficultyOC command)
		{
			Interrupt();

			return 0;
		}

		// IMonoListener
		public float HandleOC(ResetCommandQueueOC command)
		{
			Interrupt();
			return 0;
		}

		// IMonoListener
		public float HandleOC(PlayDrawingAnimationOC command)
		{
			timeWhenAnimationStart = Time.time;
			isPlaying = true;
			currentAnimationData = command.animationData;

			Vector3 beginPoint = currentAnimationData.GetStartPosition();

			m_drawController.StartDrawInTextureCoord(beginPoint);

			return 0;
		}

		public override void SetPosition(Vector3 posInTexture)
		{
			// Subtracting half the drawing width and height makes the texture centre map to local
			// (0,0); e.g. point (100, 50) on a 400×300 surface becomes (-100, -100).
			Vector3 shift = new Vector3(m_drawController.width / 2, m_drawController.height / 2, 0);

			// When the board is scaled and scaling is enabled, the centred point is multiplied by
			// the scale factor and offset by the scale object's anchored position, e.g.
			// (-100,-100)×2 + (10,0) = (-190,-200).
			if (m_drawController.scaleFactor != 1.0f && m_ddViewBuilder.isScalingNeeded)
			{
				m_myTransform.localPosition = (posInTexture - shift) * m_drawController.scaleFactor + m_scalerTransform.anchoredPosition3D;

			}
			else
			{
				m_myTransform.localPosition = posInTexture - shift;
			}
			m_drawController.DragDrawInTextureCoord(posInTexture);
		}

		override protected void OnAnimationEnd(Vector3 texPos)
		{
			Vector3 shift = new Vector3(m_drawController.width / 2, m_drawController.height / 2, 0);

			if (m_drawController.scaleFactor != 1.0f && m_ddViewBuilder.isScalingNeeded)
			{
				m_myTransform.localPosition = (texPos - shift) * m_drawController.scaleFactor + m_scalerTransform.anchoredPosition3D;

			}
			else
			{
				m_myTransform.localPosition = texPos - shift;
			}
			m_drawController.EndDrawInTextureCoord(texPos);
		}

		override protected void OnInterrupt()
		{
			isPlaying = false;
			m_drawController.ClearDrawingSurface();
		}
	}
}
