/*
 * Plays an AnimationData path as a live stroke. PlayDrawingAnimationOC starts drawing at the
 * path's start, each frame SetPosition moves the cursor and drags the stroke, and OnAnimationEnd
 * closes the stroke and clears the surface. Difficulty and queue-reset commands interrupt a
 * running stroke, which also clears the surface.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class DrawingAnimator : ProceduralAnimator 
		, IMonoListener<SetLevelDifficultyOC>
		, IMonoListener<PlayDrawingAnimationOC>
		, IMonoListener<ResetCommandQueueOC>
	{
		private DrawingController drawController;

		void Awake() {
			m_myTransform = transform;
		}

		void Start() {
			// Requires View.instance, which View assigns in its Awake, and a DrawingController
			// among that view's children.
			drawController = View.instance.GetComponentInChildren<DrawingController> ();
		}
		
		void Update() {
			UpdateAnimation();
		}
		
		public float HandleOC(SetLevelDifficultyOC command) {
			Interrupt ();
			return 0;
		}

		public float HandleOC(ResetCommandQueueOC command) {
			Interrupt ();
			return 0;
		}

		public float HandleOC(PlayDrawingAnimationOC command) {
			timeWhenAnimationStart = Time.time;
			isPlaying = true;
			currentAnimationData = command.animationData;
			Vector3 startPos = currentAnimationData.GetStartPosition ();
			drawController.StartDrawInTextureCoord (startPos);
			return 0;
		}

		public override void SetPosition (Vector3 posInTexture) {
			// Texture coordinates start at a corner while local position is centred: with width
			// 512 and height 256, texture point (256,128) maps to local (0,0).
			Vector3 texturePos = new Vector3 (drawController.width / 2, drawController.height / 2, 0);
			m_myTransform.localPosition = posInTexture - texturePos;
			drawController.DragDrawInTextureCoord (posInTexture);
		}

		protected override void OnAnimationEnd(Vector3 texPos) {
			Vector3 texturePos = new Vector3 (drawController.width / 2, drawController.height / 2, 0);
			m_myTransform.localPosition = texPos - texturePos;
			drawController.EndDrawInTextureCoord (texPos);
			drawController.ClearDrawingSurface();
		}

		protected override void OnInterrupt() {
			isPlaying = false;
			drawController.ClearDrawingSurface ();
		}
	}
}
