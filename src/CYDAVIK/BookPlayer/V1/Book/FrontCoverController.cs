/*
 * Shows and animates the front cover of a page-flip book: it colours the cover from the book data,
 * gives its contents a shadow material, and reshapes the cover as the user drags it open or
 * closed. Initialize has to run before anything else, because it caches the animator, book data,
 * rect transforms and Skew components that every other method dereferences; InitAnimations then
 * moves the page 0 and page 1 animations under the contents object. The drag methods mirror the
 * cover's X scale once progress reaches 0.5, which swaps the texture and animation list that are
 * shown. UpdatePageState snaps the cover to a resting layout for a given flip, and the HandleSkew
 * methods keep the contents aligned with the page container while inner pages turn.
 */
using System.Collections.Generic;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Utils;
using CYDAVIK.BookPlayerUI.V1.Util;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class FrontCoverController : MonoBehaviour
	{
		/// <summary>
		/// Child object whose RawImage shows a page texture and which parents the cover animations;
		/// it is hidden once the flip count passes 2.
		/// </summary>
		public GameObject m_Contents;


		/// <summary>
		/// Edge strip that is briefly parented to the cover so its anchored position is set in
		/// cover space, then moved back to the cover's parent.
		/// </summary>
		public GameObject m_coverEdge;

		/// <summary>
		/// The cover's Skew gets its value in the second argument of SetSkew, while the contents'
		/// Skew uses the first, so the two skew on opposite axes.
		/// </summary>
		private Skew m_skew;
		private Skew m_contentSkew;

		private RectTransform m_rectTransform;
		private RectTransform m_contentRectTransform;

		private PageFlipAnimator m_pageFlipAnimator;

		private JsonBook m_bookData;


		/// <summary>
		/// Animations for page index 0, shown while the cover's front faces the viewer; list 2
		/// holds page index 1 and is shown after the cover turns past halfway.
		/// </summary>
		public List<BookAnimation> m_frontCoverAnimList1;
		public List<BookAnimation> m_frontCoverAnimList2;

		/// <summary>
		/// Sets the cover colour from the book's hex colour string and puts the cover at the Y
		/// baseline -258, which the other methods restore; GetOrAddComponent reuses existing Skew
		/// components when called again.
		/// </summary>
		public void Initialize (JsonBook p_bookData, PageFlipAnimator p_pageFlipAnimator)
		{

			m_pageFlipAnimator = p_pageFlipAnimator;
			m_bookData = p_bookData;
			m_rectTransform = gameObject.GetComponent<RectTransform> ();
			m_contentRectTransform = m_Contents.GetComponent<RectTransform> ();

			Color color = ColorUtils.HexToColor (p_bookData.Color);

			gameObject.GetComponent<Image> ().color = color;
			m_rectTransform.anchoredPosition = new Vector2 (m_rectTransform.anchoredPosition.x, -258);
			
			m_skew = GameObjectUtils.GetOrAddComponent<Skew>(gameObject);
			m_contentSkew = GameObjectUtils.GetOrAddComponent<Skew> (m_Contents);

			InitializeContentMaterial ();

		}

		/// <summary>
		/// Instantiates a copy of the material so shader values set here affect only this cover's
		/// contents. If the copy's IsFallback tag is "true" (the default is "false" when the tag is
		/// absent), the no-shadow material is copied instead.
		/// </summary>
		private void InitializeContentMaterial ()
		{

			var material = Instantiate(m_pageFlipAnimator.m_quadShadowMaterial);
			if (material.GetTag("IsFallback", true, "false") == "true")
			{
				material = Instantiate(m_pageFlipAnimator.m_quadNOShadowMaterial);
			}
			
			BookplayerShaderUtils.SetFloat (material, BookplayerShaderUtils.m_spMaxDist, 0.029f);
			// 34.483 is the reciprocal of the 0.029 max distance set above, so the two values must
			// be changed together.
			BookplayerShaderUtils.SetFloat (material, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat (material, BookplayerShaderUtils.m_spMinReduction, 0.02f);


			// Both inner shadows start off; the drag and state methods later turn the right one on
			// while the cover lies mirrored on the left.
			BookplayerShaderUtils.SetFloat (material, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			BookplayerShaderUtils.SetFloat (material, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);

			m_Contents.GetComponent<RawImage> ().material = material;
	
		}

		/// <summary>
		/// Needs Initialize first for m_pageFlipAnimator. SetParent with worldPositionStays false
		/// keeps each animation's local layout inside the contents; page 0 animations start visible
		/// and page 1 animations start hidden.
		/// </summary>
		public void InitAnimations()
		{
			// Add bg animations
			m_frontCoverAnimList1 =	m_pageFlipAnimator.m_animationManager.GetAnimationsByPageIndex (0);
			foreach (BookAnimation anim in m_frontCoverAnimList1)
			{
				anim.transform.SetParent (m_Contents.transform,false);
				anim.gameObject.SetActive (true);
			}
			m_frontCoverAnimList2 =	m_pageFlipAnimator.m_animationManager.GetAnimationsByPageIndex (1);
			foreach (BookAnimation anim in m_frontCoverAnimList2)
			{
				anim.transform.SetParent (m_Contents.transform,false);
				anim.gameObject.SetActive (false);
			}
			
		}

		/// <summary>
		/// p_progress runs 0..1 while opening. scaleAux is the cover's X scale before halfway,
		/// newPageScaleAux drives the skew and the mirrored scale after halfway, and p times 35
		/// drives the skew increments.
		/// </summary>
		public void UpdateOnDragFoward(float p_progress, float scaleAux, float newPageScaleAux, float p)
		{
			// Parents the edge to the cover first, so that its anchored positions further down are
			// set in cover coordinates before it is moved back to the cover's parent.
			m_coverEdge.transform.SetParent (gameObject.transform);

			GeneralUtils.SetLocalScaleX (gameObject.GetComponent<RectTransform> (), scaleAux);
			float positionY_Baseline = -258f;
			GeneralUtils.SetAncPosY (gameObject.GetComponent<RectTransform> (), positionY_Baseline);
			m_skew.SetSkew (0, -10 * newPageScaleAux);
			m_skew.SetIncrement (0, p * 35f);
			m_pageFlipAnimator.SetPagePosition(p_progress, true);
			
			// Progress above 0.5 selects the narrower 388-wide layout that the mirrored cover
			// uses.
			StretchCover(p_progress);
			m_Contents.GetComponent<RawImage> ().texture = m_pageFlipAnimator.m_pageRightAnimatedRawImage.texture;

			GeneralUtils.SetLocalScaleX (m_Contents.GetComponent<RectTransform> (), 1);
			m_contentSkew.SetSkew (-10 * newPageScaleAux, 0);
			m_contentSkew.SetIncrement (0, p * 35f);

			float positionYContainer = 115 + 1;
			GeneralUtils.SetAncPosY (m_pageFlipAnimator.m_pageContainer.GetComponent<RectTransform> (),positionYContainer );
			m_pageFlipAnimator.m_userName.GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0, 0, 0.2f);
			GeneralUtils.SetAncPosY (m_pageFlipAnimator.m_userName.GetComponent<RectTransform> (), 30);

			// The moving cover itself shows the right animated page texture, so the username, the
			// left page and the right animated page are hidden.
			m_pageFlipAnimator.m_userName.SetActive (false);
			m_pageFlipAnimator.m_pageLeft.SetActive (false);
			m_pageFlipAnimator.m_pageRightAnimated.SetActive (false);

			// The front-face animations are shown for now; the halfway branch below swaps the two
			// lists.
			m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, true);
			m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,false);


			m_coverEdge.SetActive (true);
			GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
			GeneralUtils.SetAncPosY(m_coverEdge.GetComponent<RectTransform>(), -10*newPageScaleAux);

			m_coverEdge.transform.SetParent(gameObject.transform.parent);

			// Scale edge using progress
			var progressAux2 = 1-Mathf.Abs(p_progress-0.5f)*2;

			// The edge width forms a triangle that peaks at progress 0.5. For progress 0.4:
			// 1-0.1*2=0.8, (0.8-0.5)*2=0.6, 0.6*1.3=0.78. For progress 0.2 the first step gives
			// 0.4, which is below 0.5, so the width is 0. The edge is therefore visible only
			// between 0.25 and 0.75 and reaches at most 1.3.
			if (progressAux2 < 0.5f)
			{
				progressAux2 = 0f;
			}
			else
			{
				progressAux2 = (progressAux2-0.5f)*(1/0.5f);
			}

			progressAux2 = (progressAux2) * 1.3f;

			GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), progressAux2);
			// The same increment is applied to both skew axes of the edge.
			var progressAux3 = (p) * 35f;
			m_pageFlipAnimator.m_coverEdgeSkew.SetIncrement(progressAux3, progressAux3);

			// When the cover is fully open, both cover shadows show, and the right shadow is moved
			// to m_achoredPositionFix and given a width of 400. Before that, only the right shadow
			// is shown.
			if (p_progress >= 0.999f)
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				RectTransform rightShadowRecttTransform = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				rightShadowRecttTransform.anchoredPosition = new Vector2(m_pageFlipAnimator.m_achoredPositionFix, rightShadowRecttTransform.anchoredPosition.y);
				rightShadowRecttTransform.sizeDelta= new Vector2(400,rightShadowRecttTransform.sizeDelta.y);
			}
			else
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
			}

			// Both inner shadows are reset on every call through materialForRendering, the
			// material actually drawn; the right one is turned on again below if progress is past
			// halfway.
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowLeft, 
				0);

			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowRight, 
				0);

			// Past halfway the cover mirrors with a negative X scale and shows the left page
			// texture. The contents' own -1 X scale cancels the parent's mirroring, so the net
			// scale of the contents stays positive.
			if ( p_progress >= 0.5f)
			{
				
				
				GeneralUtils.SetLocalScaleX (m_rectTransform, -newPageScaleAux);

				m_Contents.GetComponent<RawImage> ().texture = m_pageFlipAnimator.m_pageLeftRawImage.texture;

				GeneralUtils.SetLocalScaleX (m_Contents.GetComponent<RectTransform> (), -1);
				// The increment moves to the first axis to match the contents' skew axis after the
				// mirroring.
				m_contentSkew.SetIncrement (p * 35f, 0);
				
				m_pageFlipAnimator.m_userName.SetActive (true);

				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, false);
				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,true);

				// The edge is re-parented again so that X 0 is applied in the cover's now-mirrored
				// space.
				m_coverEdge.transform.SetParent(gameObject.transform);
				GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
				m_coverEdge.transform.SetParent(gameObject.transform.parent);

				GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), progressAux2);
				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
					BookplayerShaderUtils.m_spShowInnerShadowRight, 
					1);

			}
		}


		/// <summary>
		/// Mirror image of the forward drag: at low progress the cover lies mirrored with the left
		/// animated texture and list 2 shown, and from 0.5 it turns back to the front face.
		/// StretchCover gets 1-p_progress, so progress 0.3 passes 0.7 and selects the narrow
		/// layout.
		/// </summary>
		public void UpdateOnDragBackward(float p_progress, float scaleAux, float newPageScaleAux, float p)
		{

			m_coverEdge.transform.SetParent (gameObject.transform);

			GeneralUtils.SetLocalScaleX (m_rectTransform, -scaleAux);
			float positionY_Baseline = -258f;
			GeneralUtils.SetAncPosY (m_rectTransform, positionY_Baseline);
			m_skew.SetSkew (0, -10 * scaleAux);
			m_skew.SetIncrement (0, p * 35f);
			
			m_Contents.GetComponent<RawImage> ().texture = m_pageFlipAnimator.m_pageLeftAnimatedRawImage.texture;

			GeneralUtils.SetLocalScaleX (m_Contents.GetComponent<RectTransform> (), -1);
			m_contentSkew.SetSkew (-10 * scaleAux, 0);
			m_contentSkew.SetIncrement (p * 35f, 0);

			// Inverted progress makes the narrow layout match the mirrored half of the drag.
			StretchCover(1-p_progress);

			float positionYContainer = 115 + 1;
			
			GeneralUtils.SetAncPosY (m_pageFlipAnimator.m_pageContainer.GetComponent<RectTransform> (),positionYContainer );
			m_pageFlipAnimator.m_userName.GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0, 0, 0.2f);
			GeneralUtils.SetAncPosY (m_pageFlipAnimator.m_userName.GetComponent<RectTransform> (), 30);

			m_pageFlipAnimator.m_userName.SetActive (true);
			m_pageFlipAnimator.m_pageLeftAnimated.SetActive (false);
			m_pageFlipAnimator.m_pageRight.SetActive (false);

			m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, false);
			m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,true);

			m_coverEdge.SetActive (true);
			GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
			GeneralUtils.SetAncPosY(m_coverEdge.GetComponent<RectTransform>(), -10*scaleAux);

			m_coverEdge.transform.SetParent(gameObject.transform.parent);

			// Scale edge using progress
			var progressAux2 = 1-Mathf.Abs(p_progress-0.5f)*2;

			if (progressAux2 < 0.5f)
			{
				progressAux2 = 0f;
			}
			else
			{
				progressAux2 = (progressAux2-0.5f)*(1/0.5f);
			}

			progressAux2 = (progressAux2) * 1.3f;

			GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), progressAux2);
			var progressAux3 = (p) * 35f;
			m_pageFlipAnimator.m_coverEdgeSkew.SetIncrement(progressAux3, progressAux3);


			// Progress near 0 means the cover is back in its open position, so both cover shadows
			// show.
			if (p_progress <= 0.001f)
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				RectTransform rightShadowRecttTransform = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				rightShadowRecttTransform.anchoredPosition = new Vector2(m_pageFlipAnimator.m_achoredPositionFix, rightShadowRecttTransform.anchoredPosition.y);
				rightShadowRecttTransform.sizeDelta= new Vector2(400,rightShadowRecttTransform.sizeDelta.y);
			}
			else
			{
				// Unlike the forward drag, the right shadow is repositioned and resized in this
				// branch too.
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				RectTransform rightShadowRecttTransform = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				rightShadowRecttTransform.anchoredPosition = new Vector2(m_pageFlipAnimator.m_achoredPositionFix, rightShadowRecttTransform.anchoredPosition.y);
				rightShadowRecttTransform.sizeDelta= new Vector2(400,rightShadowRecttTransform.sizeDelta.y);
				
			}

			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowLeft, 
				0);

			// The right inner shadow is on while the cover lies mirrored; the halfway branch
			// clears it.
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowRight, 
				1);

			if ( p_progress >= 0.5f)
			{
		

				GeneralUtils.SetLocalScaleX (m_rectTransform, newPageScaleAux);

				m_Contents.GetComponent<RawImage> ().texture = m_pageFlipAnimator.m_pageRightRawImage.texture;

				GeneralUtils.SetLocalScaleX (m_Contents.GetComponent<RectTransform> (), 1);
				m_contentSkew.SetIncrement (0, p * 35f);
			

				m_pageFlipAnimator.m_userName.SetActive (false);

			
				
				// Besides swapping the front lists, this resets the back cover's lists, taken from
				// m_BackCoverController, to their first list.
				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, true);
				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,false);

				// Page back cover animations
				m_pageFlipAnimator.SetActiveAnimationList (m_pageFlipAnimator.m_BackCoverController.m_backCoverAnimList1, true);
				m_pageFlipAnimator.SetActiveAnimationList (m_pageFlipAnimator.m_BackCoverController.m_backCoverAnimList2,false);
				
				m_coverEdge.transform.SetParent(gameObject.transform);
				GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
				m_coverEdge.transform.SetParent(gameObject.transform.parent);


				GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), progressAux2);

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
					BookplayerShaderUtils.m_spShowInnerShadowRight, 
					0);
			}
		}

		/// <summary>
		/// Above 0.5: a 388x544 cover with 380x520 contents at (-4, +2). At 0.5 or below, including
		/// exactly 0.5: a 400x544 cover with 400x540 contents at the origin. The cover X stays -6
		/// in both cases.
		/// </summary>
		private void StretchCover(float p_relativeProgress)
		{
			if (p_relativeProgress > 0.5f)
			{
				GeneralUtils.SetAncPosX (m_rectTransform, -6);
				m_rectTransform.sizeDelta = new Vector2 (388, 544);
				GeneralUtils.SetAncPosX (m_contentRectTransform, -4);
				GeneralUtils.SetAncPosY (m_contentRectTransform, +2);
				m_contentRectTransform.sizeDelta = new Vector2 (380, 520);
			}
			else
			{
				GeneralUtils.SetAncPosX (m_rectTransform, -6);
				m_rectTransform.sizeDelta = new Vector2 (400, 544);
				GeneralUtils.SetAncPosX (m_contentRectTransform, 0);
				GeneralUtils.SetAncPosY (m_contentRectTransform, 0);
				m_contentRectTransform.sizeDelta = new Vector2 (400, 540);
			}
			
		}

	
		/// <summary>
		/// Flip counts are compared with Pages.Length/4 using integer division; for 16 pages the
		/// quarter is 4. For flips 1..4 the cover is raised by p_finalCoverElevationPercentage: Y =
		/// -268 + 10*pct, so pct 0.5 gives Y -263 and skews of -5.
		/// </summary>
		public void HandleSkewDuringPagesFoward(float p_progress, int p_currentFlip, float p_finalCoverElevationPercentage)
		{
			if (p_currentFlip > 0 && p_currentFlip <= m_bookData.Pages.Length / 4) 
			{
				float haldwayPixels_x = -6;
			
				GeneralUtils.SetAncPosX (m_rectTransform, haldwayPixels_x);
				float partialyFaddedSkewPower = (10 * p_finalCoverElevationPercentage);
				float positionY_SkewedPartialyFaded = -258 - 10 + partialyFaddedSkewPower;
				GeneralUtils.SetAncPosY (m_rectTransform, positionY_SkewedPartialyFaded);
				m_skew.SetSkew (0, -10 * p_finalCoverElevationPercentage);
				m_contentSkew.SetSkew (-10 * p_finalCoverElevationPercentage, 0);

				var m_contentX = m_pageFlipAnimator.GetContanerXPosition (p_progress, true);
				SyncContentXPositionWithContainerPosition (m_contentX);
			} 
			else if (p_currentFlip > m_bookData.Pages.Length / 4) 
			{
				// The first flip past the quarter pins Y at -267.95 instead of following the
				// elevation.
				if (p_currentFlip == m_bookData.Pages.Length / 4 + 1) 
				{
					GeneralUtils.SetAncPosY (m_rectTransform,-258 - 10 + 0.05f);
				}

				var m_contentX = m_pageFlipAnimator.GetContanerXPosition (p_progress, true);
				SyncContentXPositionWithContainerPosition (m_contentX);
			}

			// The contents show only for flips up to 2; later flips hide them.
			if (p_currentFlip <= 2) 
			{

				m_Contents.SetActive (true);


			} 
			else 
			{

				m_Contents.SetActive (false);
			}
		}

		/// <summary>
		/// Unlike the forward version, the elevated range excludes the quarter itself (the upper
		/// bound is strict), and the cover's X is not reset to -6 here.
		/// </summary>
		public void HandleSkewDuringPagesBackward(float p_progress, int p_currentFlip, float p_finalCoverElevationPercentage)
		{
			if (p_currentFlip > 0 && p_currentFlip < m_bookData.Pages.Length / 4) 
			{
		
				float partialyFaddedSkewPower = (10 * p_finalCoverElevationPercentage);
				float positionY_SkewedPartialyFaded = -258 - 10 + partialyFaddedSkewPower;

				GeneralUtils.SetAncPosY (m_rectTransform, positionY_SkewedPartialyFaded);
				m_skew.SetSkew (0, -10 * p_finalCoverElevationPercentage);
				m_contentSkew.SetSkew (-10 * p_finalCoverElevationPercentage, 0);

				var m_contentX = m_pageFlipAnimator.GetContanerXPosition (p_progress, false);
				SyncContentXPositionWithContainerPosition (m_contentX);
			} 
			else if (p_currentFlip >= m_bookData.Pages.Length / 4) 
			{


				var m_contentX = m_pageFlipAnimator.GetContanerXPosition (p_progress, false);
				SyncContentXPositionWithContainerPosition (m_contentX);
			}

			if (p_currentFlip <= 2) 
			{

				m_Contents.SetActive (true);


			} 
			else 
			{

				m_Contents.SetActive (false);
			}
		}

		/// <summary>
		/// The contents are placed at -6 - container - 4. For example, a container X of 20 gives
		/// -30, so the contents move opposite to the container.
		/// </summary>
		private void SyncContentXPositionWithContainerPosition(float p_containerXPosition)
		{
			var cover_x = -6;
			var page_offset_x = cover_x - p_containerXPosition;
			var content_offset_x = page_offset_x - 4;
			GeneralUtils.SetAncPosX (m_contentRectTransform, content_offset_x);
		}



		/// <summary>
		/// Snaps the cover to rest after a flip. Increments are cleared, and the contents get the
		/// narrow layout synced to the container at progress 1 before the branch for the flip count
		/// adjusts them. For 4 pages, Pages.Length/2-1 equals 1, so the flip 1 branch wins.
		/// </summary>
		public void UpdatePageState(int p_currentFlip)
		{
			m_skew.SetIncrement (0, 0);
			m_contentSkew.SetIncrement (0, 0);


			GeneralUtils.SetAncPosX (m_contentRectTransform, -6);
			GeneralUtils.SetAncPosY (m_contentRectTransform, +2);
			m_contentRectTransform.sizeDelta = new Vector2 (380, 520);
			float m_contentX = m_pageFlipAnimator.GetContanerXPosition(1, true);
			SyncContentXPositionWithContainerPosition(m_contentX);
			if (p_currentFlip == 0)
			{
				GeneralUtils.SetAncPosX(m_rectTransform,-6);
				m_rectTransform.sizeDelta = new Vector2(400, 544);
				// The cover takes m_afterPageContainer's sibling slot, which changes its draw
				// order relative to the pages; the other branches use m_beforePageContainer.
				transform.SetSiblingIndex(m_pageFlipAnimator.m_afterPageContainer.GetSiblingIndex());
				m_skew.SetSkew (0, 0);
				float positionY_Baseline = -258;
				GeneralUtils.SetAncPosY (m_rectTransform,positionY_Baseline);
				GeneralUtils.SetLocalScaleX(m_rectTransform, 1);



				// Flip 0 is the closed front cover, so the synced contents position set above is
				// overwritten with the full-size layout at the origin.
				GeneralUtils.SetAncPosX (m_contentRectTransform, 0);
				GeneralUtils.SetAncPosY (m_contentRectTransform, 0);
				m_contentRectTransform.sizeDelta = new Vector2 (400, 540);

				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, true);
				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,false);

				m_contentSkew.SetSkew (0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowRight, 
					0);

			}
			else if(p_currentFlip == 1)
			{
				
				// Flip 1: the cover lies mirrored in the narrow layout with the full -10 skew, and
				// the page 1 animations are shown.
				GeneralUtils.SetAncPosX(m_rectTransform,-6);
				m_rectTransform.sizeDelta = new Vector2(388, 544);
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());
				m_skew.SetSkew (0, -10);
				float positionY_Baseline = -258;
				GeneralUtils.SetAncPosY (m_rectTransform, positionY_Baseline);
				GeneralUtils.SetLocalScaleX(m_rectTransform, -1);


				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList1, false);
				m_pageFlipAnimator.SetActiveAnimationList (m_frontCoverAnimList2,true);


				m_contentSkew.SetSkew (-10, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);
	
				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, 
				BookplayerShaderUtils.m_spShowInnerShadowRight, 
					1);
			}
			else if(p_currentFlip ==(m_bookData.Pages.Length/2)-1)
			{
				// The last two flips lower the cover to -268 with no skew and keep the current
				// width and X.
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());
				m_skew.SetSkew (0, 0);
				GeneralUtils.SetAncPosY (m_rectTransform, -10 - 258);
				GeneralUtils.SetLocalScaleX(m_rectTransform, -1);

				m_contentSkew.SetSkew (0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);
			}
			else if(p_currentFlip == m_bookData.Pages.Length / 2)
			{
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());
				m_skew.SetSkew (0, 0);
				GeneralUtils.SetAncPosY (m_rectTransform, -10 - 258);
				GeneralUtils.SetLocalScaleX(m_rectTransform, -1);

				m_contentSkew.SetSkew (0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);
			}
			else
			{
				m_contentSkew.SetSkew (0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);

				GeneralUtils.SetAncPosX(m_rectTransform,-6);
				m_rectTransform.sizeDelta = new Vector2(388, 544);
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());
				m_skew.SetSkew (0, 0);
				GeneralUtils.SetAncPosY (m_rectTransform, -10 - 258);
				GeneralUtils.SetLocalScaleX(m_rectTransform, -1);

				// Flips before the quarter restore the elevation from
				// finalCoverElevationPercentageLeftPart, using the same Y formula as
				// HandleSkewDuringPagesFoward.
				if (p_currentFlip < m_bookData.Pages.Length / 4) 
				{
					float partialyFaddedSkewPower = (10 * m_pageFlipAnimator.finalCoverElevationPercentageLeftPart);
					float positionY_SkewedPartialyFaded = -258 - 10 + partialyFaddedSkewPower;

					GeneralUtils.SetAncPosY (m_rectTransform, positionY_SkewedPartialyFaded);
					m_skew.SetSkew (0, -10 * m_pageFlipAnimator.finalCoverElevationPercentageLeftPart);
					m_contentSkew.SetSkew (-10 * m_pageFlipAnimator.finalCoverElevationPercentageLeftPart, 0);
				}
			}
		}

		/// <summary>
		/// Acts only for flip 1 and uses progress as the elevation: progress 0 gives Y -268 with no
		/// skew, and progress 1 gives Y -258 with skews of -10.
		/// </summary>
		public void OnPageFlipBackwardUpdate(float p_progress, int p_currentFlip)
		{
			if (p_currentFlip == 1)
			{
				float partialyFaddedSkewPower = (10 * p_progress);
				float positionY_SkewedPartialyFaded = -258 - 10 + partialyFaddedSkewPower;
				GeneralUtils.SetAncPosY (m_rectTransform, positionY_SkewedPartialyFaded);
				m_skew.SetSkew (0, -10 * p_progress);
				m_contentSkew.SetSkew (-10 * p_progress, 0);
				
			}
		}



	}
}
