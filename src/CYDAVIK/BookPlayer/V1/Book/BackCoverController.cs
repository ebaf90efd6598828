/*
 * Animates the back cover of an on-screen book as pages are flipped, reshaping one cover
 * RectTransform and its content child. It reshapes them through position, size, mirrored scale,
 * skew and shader inner-shadow values. Initialize must run first, since it caches the
 * PageFlipAnimator, book data, transforms and Skew components that every other method reads.
 * InitAnimations then moves the animations of the last two pages under the cover. While the user
 * drags, UpdateOnDragFoward or UpdateOnDragBackward rebuild the cover each frame from the drag
 * progress and flip it to the other side at the halfway point. HandleSkewDuringPages* raise and
 * slant the cover while inner pages turn, and UpdatePageState snaps everything to a resting layout
 * chosen by the current flip index.
 */
using UnityEngine;
using CYDAVIK.BookPlayer.V1.JSON;
using UnityEngine.UI;
using DG.Tweening;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayerUI.V1.Util;
using CYDAVIK.BookPlayer.V1.Utils;
using System.Collections.Generic;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class BackCoverController : MonoBehaviour
	{
		/// <summary>
		/// Holds the RawImage that shows the cover's page texture; Initialize expects a child named
		/// PageTxt under it.
		/// </summary>
		public GameObject m_Contents;
		/// <summary>
		/// Cover edge strip; the drag methods briefly parent it to this cover to set its position
		/// in the cover's local space, then move it back to the cover's parent.
		/// </summary>
		public GameObject m_coverEdge;
		/// <summary>
		/// Assigned at runtime by Initialize from the PageTxt child, so it is hidden from the
		/// Inspector.
		/// </summary>
		[HideInInspector]
		public GameObject m_coverText;

		RawImage m_coverTextRawImage;
		/// <summary>
		/// Skew on the cover itself; m_contentSkew is given matching values so the content slants
		/// with the cover.
		/// </summary>
		Skew m_skew;
		Skew m_contentSkew;
		RectTransform m_rectTransform;
		RectTransform m_contentRectTransform;
		PageFlipAnimator m_pageFlipAnimator;
		JsonBook m_bookData;
		/// <summary>
		/// Animations of the last page (index Length-1), shown on the cover; list 2 holds those of
		/// index Length-2.
		/// </summary>
		public List<CYDAVIK.BookPlayer.V1.Animation.BookAnimation> m_backCoverAnimList1;
		public List<CYDAVIK.BookPlayer.V1.Animation.BookAnimation> m_backCoverAnimList2;

		/// <summary>
		/// Must be called before any other method here. It places the cover at y -268, the same
		/// resting height UpdatePageState uses.
		/// </summary>
		public void Initialize(JsonBook p_bookData, PageFlipAnimator p_pageFlipAnimator)
		{
			m_pageFlipAnimator = p_pageFlipAnimator;
			m_bookData = p_bookData;
			m_rectTransform = GetComponent<RectTransform>();
			m_contentRectTransform = m_Contents.GetComponent<RectTransform>();
			Color l_bookColor = ColorUtils.HexToColor(p_bookData.Color);
			gameObject.GetComponent<Image>().color = l_bookColor;
			m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x, -268);

			// GetOrAddComponent lets the cover and its content work even if the prefab has no Skew
			// component.
			m_skew = GameObjectUtils.GetOrAddComponent<Skew>(gameObject);
			m_contentSkew = GameObjectUtils.GetOrAddComponent<Skew>(m_Contents);

			// If m_Contents has no child named PageTxt, the lookup gives nothing and the
			// .gameObject access fails.
			m_coverText = m_Contents.transform.FindChild("PageTxt").gameObject;
			m_coverTextRawImage = m_coverText.GetComponent<RawImage>();


			InitializeContentMaterial();
		}

		/// <summary>
		/// Builds a per-cover copy of the quad material so the shader values set here don't change
		/// the shared asset. If the shadow material reports the IsFallback tag (its fallback
		/// shaders are searched too, default "false"), the no-shadow material is used instead.
		/// </summary>
		private void InitializeContentMaterial()
		{
			Material l_rawImageMaterial = Instantiate(m_pageFlipAnimator.m_quadShadowMaterial);
			if (l_rawImageMaterial.GetTag("IsFallback", true, "false") == "true")
			{
				l_rawImageMaterial = Instantiate(m_pageFlipAnimator.m_quadNOShadowMaterial);
			}

			// MaxDist 0.029 and InvertedMaxDist 34.483 are reciprocals (1 / 0.029 ≈ 34.483), so
			// changing one needs the other changed too. Both inner shadows start off; the drag and
			// state methods switch the left one.
			BookplayerShaderUtils.SetFloat(l_rawImageMaterial, BookplayerShaderUtils.m_spMaxDist, .029f);
			BookplayerShaderUtils.SetFloat(l_rawImageMaterial, BookplayerShaderUtils.m_spInvertedMaxDist, 34.483f);
			BookplayerShaderUtils.SetFloat(l_rawImageMaterial, BookplayerShaderUtils.m_spMinReduction, 0.02f);
			BookplayerShaderUtils.SetFloat(l_rawImageMaterial, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			BookplayerShaderUtils.SetFloat(l_rawImageMaterial, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);

			m_Contents.GetComponent<RawImage>().material = l_rawImageMaterial;
		}

		/// <summary>
		/// Call after Initialize. With 10 pages, the animations of index 9 are reparented and
		/// shown, and those of index 8 are reparented and hidden. SetParent with false keeps their
		/// local layout relative to the cover.
		/// </summary>
		public void InitAnimations()
		{
			m_backCoverAnimList1 = m_pageFlipAnimator.m_animationManager.GetAnimationsByPageIndex(m_bookData.Pages.Length - 1);

			foreach (CYDAVIK.BookPlayer.V1.Animation.BookAnimation anim in m_backCoverAnimList1)
			{
				anim.transform.SetParent(transform, false);
				anim.gameObject.SetActive(true);
			}

			m_backCoverAnimList2 = m_pageFlipAnimator.m_animationManager.GetAnimationsByPageIndex(m_bookData.Pages.Length - 2);
			foreach (CYDAVIK.BookPlayer.V1.Animation.BookAnimation anim in m_backCoverAnimList2)
			{
				anim.transform.SetParent(transform, false);
				anim.gameObject.SetActive(false);

			}
		}

		/// <summary>
		/// Per-frame update while dragging forward; p_progress runs 0 to 1. Before 0.5 the cover
		/// uses scaleAux and the right page texture. From 0.5 on it is mirrored with
		/// -newPageScaleAux and shows the left page texture. p scales every skew increment by 35.
		/// </summary>
		public void UpdateOnDragFoward(float p_progress, float scaleAux, float newPageScaleAux, float p)
		{
			m_coverEdge.transform.SetParent(gameObject.transform);

			GeneralUtils.SetLocalScaleX(m_rectTransform, scaleAux);
			float posy = -260f; // -260 para UI foward fixo
			GeneralUtils.SetAncPosY(m_rectTransform, posy);
			// Skew shrinks with scaleAux, so the slant fades as the cover narrows toward the
			// spine.
			m_skew.SetSkew(0, -10 * scaleAux);
			m_skew.SetIncrement(0, p * 35);

			StretchCover(p_progress);

			// Content is reset each frame to the unmirrored right-page look; the second-half block
			// below overrides it.
			m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageRightRawImage.texture;
			GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);

			m_contentSkew.SetSkew(0, -10 * scaleAux);
			m_contentSkew.SetIncrement(0, p * 35);

			// Só seta a imagem de texto se for diferente de vazio
			if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
			{
				m_coverText.SetActive(true);
			}
			else
			{
				m_coverText.SetActive(false);
			}

			// Holds the page container at y 114 while the cover is being dragged.
			float l_finalAnchoredPositionYOfPageContainer = 114;
			GeneralUtils.SetAncPosY(m_pageFlipAnimator.m_pageContainer.GetComponent<RectTransform>(), l_finalAnchoredPositionYOfPageContainer);
			m_pageFlipAnimator.m_pageLeft.SetActive(false);
			m_pageFlipAnimator.m_pageRightAnimated.SetActive(false);

			// During the drag the last page's animations are hidden and the second-to-last page's
			// are shown.
			m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList1, false);
			m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList2, true);

			// The edge is positioned while it is a child of the cover, then reparented. Default
			// SetParent keeps its world position, so it lands where the cover's local space put
			// it.
			m_coverEdge.SetActive(true);
			GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
			GeneralUtils.SetAncPosY(m_coverEdge.GetComponent<RectTransform>(), -10 * scaleAux);
			m_coverEdge.transform.SetParent(gameObject.transform.parent);

			// Triangle peaking at mid-drag, with its lower half cut off. Progress 0.5 gives 1,
			// then 1, then 1.3. Progress 0.3 gives 0.6, then 0.2, then 0.26. Anything at or below
			// 0.25, or at or above 0.75, gives 0, so the edge shows only in the middle half of the
			// drag.
			float scaleCoverEdge = ((1 - Mathf.Abs((p_progress - 0.5f) * 2)));
			if (scaleCoverEdge < 0.5f)
			{
				scaleCoverEdge = 0;
			}
			else
			{
				scaleCoverEdge = (scaleCoverEdge - 0.5f) / (0.5f);
			}
			scaleCoverEdge *= 1.3f;
			GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), scaleCoverEdge);

			float rota = p * 35f;
			m_pageFlipAnimator.m_coverEdgeSkew.SetIncrement(rota, rota);

			// Once the drag has left 0 (past 0.001), the left cover shadow hides and the right one
			// moves to x -374 with width 410. At rest it uses the animator's fix position and
			// width 400.
			if (p_progress > .001f)
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);

				var shadowContainerRightCover = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				shadowContainerRightCover.anchoredPosition = new Vector2(-374, shadowContainerRightCover.anchoredPosition.y);
				shadowContainerRightCover.sizeDelta = new Vector2(410, shadowContainerRightCover.sizeDelta.y);
				
			}
			else
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				var shadowContainerRightCover = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();

				shadowContainerRightCover.anchoredPosition = new Vector2(m_pageFlipAnimator.m_achoredPositionFix, shadowContainerRightCover.anchoredPosition.y);
				shadowContainerRightCover.sizeDelta = new Vector2(400, shadowContainerRightCover.sizeDelta.y);
			}

			// Set on materialForRendering, the material the RawImage actually draws with, rather
			// than on the base material.
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);

			// Second half: the cover and content are mirrored by negative X scale and show the
			// left page. The skew increment moves to the X argument, the text is hidden, and the
			// left inner shadow turns off again.
			if (p_progress >= 0.5f)
			{
				GeneralUtils.SetLocalScaleX(m_rectTransform, -newPageScaleAux);
				m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageLeftRawImage.texture;
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);
				m_contentSkew.SetIncrement(p * 35, 0);
				m_coverText.SetActive(false);

				m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList1, false);
				m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList2, true);

				// The edge is re-anchored at x 0 in the now-mirrored cover's space, then handed
				// back to the parent.
				m_coverEdge.transform.SetParent(gameObject.transform);
				GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
				m_coverEdge.transform.SetParent(gameObject.transform.parent);
				GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), scaleCoverEdge);

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			}
		}

		/// <summary>
		/// Reverse of the forward drag: it starts mirrored with the animated left page and
		/// unmirrors at 0.5 to the right page. StretchCover gets 1 - p_progress, so the size
		/// switches at the same visual point as going forward.
		/// </summary>
		public void UpdateOnDragBackward(float p_progress, float scaleAux, float newPageScaleAux, float p)
		{
			m_coverEdge.transform.SetParent(gameObject.transform);

			GeneralUtils.SetLocalScaleX(m_rectTransform, -scaleAux);
			float posy = -260f; // -260 para UI foward fixo
			GeneralUtils.SetAncPosY(m_rectTransform, posy);
			m_skew.SetSkew(0, -10 * newPageScaleAux);
			m_skew.SetIncrement(0, p * 35);

			m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageLeftAnimatedRawImage.texture;
			GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);

			m_contentSkew.SetSkew(0, -10 * newPageScaleAux);
			m_contentSkew.SetIncrement(p * 35, 0);

			StretchCover(1 - p_progress);

			// Só seta a imagem de texto se for diferente de vazio
			if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
			{
				m_coverTextRawImage.texture = m_pageFlipAnimator.m_pageRightTextRawImage.texture;
			}
			else
			{
				m_coverText.SetActive(false);
			}

			// Whatever the branch above did, the text stays hidden in the first half. The
			// second-half block re-shows it if the page has a text image.
			m_coverText.SetActive(false);

			float l_finalAnchoredPositionYOfPageContainer = 114;
			GeneralUtils.SetAncPosY(m_pageFlipAnimator.m_pageContainer.GetComponent<RectTransform>(), l_finalAnchoredPositionYOfPageContainer);
			m_pageFlipAnimator.m_pageLeftAnimated.SetActive(false);
			m_pageFlipAnimator.m_pageRight.SetActive(false);
			m_pageFlipAnimator.m_pageRightAnimated.SetActive(false);

			m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList1, false);
			m_pageFlipAnimator.SetActiveAnimationList(m_backCoverAnimList2, true);

			m_coverEdge.SetActive(true);
			GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
			GeneralUtils.SetAncPosY(m_coverEdge.GetComponent<RectTransform>(), -10 * newPageScaleAux);
			m_coverEdge.transform.SetParent(gameObject.transform.parent);

			float scaleCoverEdge = ((1 - Mathf.Abs((p_progress - 0.5f) * 2)));
			if (scaleCoverEdge < 0.5f)
			{
				scaleCoverEdge = 0;
			}
			else
			{
				scaleCoverEdge = (scaleCoverEdge - 0.5f) / (0.5f);
			}
			scaleCoverEdge *= 1.3f;
			GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), scaleCoverEdge);

			float rota = p * 35f;
			m_pageFlipAnimator.m_coverEdgeSkew.SetIncrement(rota, rota);

			// Only a fully completed backward drag (progress ≥ 0.999) restores both cover shadows
			// at the resting position.
			if (p_progress >= .999f)
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(true);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				var shadowContainerRightCover = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();

				shadowContainerRightCover.anchoredPosition = new Vector2(m_pageFlipAnimator.m_achoredPositionFix, shadowContainerRightCover.anchoredPosition.y);
				shadowContainerRightCover.sizeDelta = new Vector2(400, shadowContainerRightCover.sizeDelta.y);
			}
			else
			{
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_leftCoverShadow.SetActive(false);
				m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.SetActive(true);
				var shadowContainerRightCover = m_pageFlipAnimator.GetComponent<ShadowAnimator>().m_rightCoverShadow.GetComponent<RectTransform>();
				shadowContainerRightCover.anchoredPosition = new Vector2(-374, shadowContainerRightCover.anchoredPosition.y);
				shadowContainerRightCover.sizeDelta = new Vector2(410, shadowContainerRightCover.sizeDelta.y);
			}

			// Both inner shadows stay off until the halfway point, where the left one is turned
			// on.
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowRight, 0);

			if (p_progress >= 0.5f)
			{
				GeneralUtils.SetLocalScaleX(m_rectTransform, newPageScaleAux);
				m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageRightRawImage.texture;
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);
				m_contentSkew.SetIncrement(0, p * 35);

				// Só seta a imagem de texto se for diferente de vazio
				if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
				{
					m_coverText.SetActive(true);
				}
				else
				{
					m_coverText.SetActive(false);
				}

				m_coverEdge.transform.SetParent(gameObject.transform);
				GeneralUtils.SetAncPosX(m_coverEdge.GetComponent<RectTransform>(), 0);
				m_coverEdge.transform.SetParent(gameObject.transform.parent);
				GeneralUtils.SetLocalScaleX(m_coverEdge.GetComponent<RectTransform>(), scaleCoverEdge);

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);
			}
		}

		/// <summary>
		/// Above 0.5 the cover is at full size 400x544, with its content filling 400x540 at (0,0).
		/// Otherwise it uses the inset resting layout: 388x544, with content 380x520 at (-4,2), the
		/// same as UpdatePageState's normal case.
		/// </summary>
		private void StretchCover(float p_relativeProgress)
		{
			if (p_relativeProgress > 0.5)
			{
				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(400, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, 0);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 0);
				m_contentRectTransform.sizeDelta = new Vector2(400, 540);
			}
			else
			{
				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(388, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, -4);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 2);
				m_contentRectTransform.sizeDelta = new Vector2(380, 520);
			}
		}

		/// <summary>
		/// Acts only once the flip index passes a quarter of the page count (integer division: 20
		/// pages gives 5, so flips 6 and up). It reloads the cover image from page Length-2 and
		/// lifts and slants the cover by the elevation percentage. It also keeps the content's X
		/// position tied to the page container.
		/// </summary>
		public void HandleSkewDuringPagesFoward(float p_progress, int p_currentFlip, float p_finalCoverElevationPercentage)
		{
			if (p_currentFlip > m_bookData.Pages.Length / 4)
			{
				JsonPage l_backCoverPage = m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2);
				transform.parent.GetComponent<PagesLoader>().LoadPageImage(m_Contents, l_backCoverPage, false);

				// Só seta a imagem de texto se for diferente de vazio
				if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
				{
					m_coverTextRawImage.texture = m_pageFlipAnimator.m_pageRightNewTextRawImage.texture;
				}
				else
				{
					m_coverText.SetActive(false);
				}

				m_skew.SetSkew(0, -10 * p_finalCoverElevationPercentage);
				// The cover is lifted from -268 to -258 as the elevation goes from 0 to 1; 0.5
				// gives -263.
				float posy = -268 + 10f * p_finalCoverElevationPercentage;
				GeneralUtils.SetAncPosY(m_rectTransform, posy);

				float l_containerXPosition = m_pageFlipAnimator.GetContanerXPosition(p_progress, true);
				SyncContentXPositionWithContainerPosition(l_containerXPosition);
				
				m_contentSkew.SetSkew(0, -10 * p_finalCoverElevationPercentage);

				// Float division: 21 pages gives 8.5, so flip 8 hides the content and flip 9 shows
				// it. 20 pages gives 8, so flip 8 shows it.
				if (p_currentFlip < m_bookData.Pages.Length / 2f - 2)
				{
					m_Contents.SetActive(false);
				}
				else
				{
					m_Contents.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Same as the forward case, but with &gt;=, so the quarter-mark flip itself is included.
		/// The text texture is not reassigned; the text is only hidden when the page has no text
		/// image.
		/// </summary>
		public void HandleSkewDuringPagesBackward(float p_progress, int p_currentFlip, float p_finalCoverElevationPercentage)
		{
			if (p_currentFlip >= m_bookData.Pages.Length / 4)
			{
				JsonPage l_backCoverPage = m_bookData.GetPageByPageNumber(m_bookData.Pages.Length - 2);
				transform.parent.GetComponent<PagesLoader>().LoadPageImage(m_Contents, l_backCoverPage, false);
				if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl == string.Empty)
				{
					m_coverText.SetActive(false);
				}

				m_skew.SetSkew(0, -10 * p_finalCoverElevationPercentage);
				float posy = -268 + 10f * p_finalCoverElevationPercentage;
				GeneralUtils.SetAncPosY(m_rectTransform, posy);

				float l_containerXPosition = m_pageFlipAnimator.GetContanerXPosition(p_progress, false);
				SyncContentXPositionWithContainerPosition(l_containerXPosition);
				
				m_contentSkew.SetSkew(0, -10 * p_finalCoverElevationPercentage);

				if (p_currentFlip < m_bookData.Pages.Length / 2f - 2)
				{
					m_Contents.SetActive(false);
				}
				else
				{
					m_Contents.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Content x = container x − 22 (cover offset) − 4 (content inset); for example, container
		/// 100 gives 74.
		/// </summary>
		private void SyncContentXPositionWithContainerPosition(float p_containerXPosition)
		{
			float l_backcoverPositionOffset = 22;
			float l_contentOffsetOfPage = 4;
			float l_backcoverXPosition = p_containerXPosition - l_backcoverPositionOffset;
			float l_contentXFinalPosition = l_backcoverXPosition - l_contentOffsetOfPage;
			GeneralUtils.SetAncPosX(m_contentRectTransform, l_contentXFinalPosition);
		}

		/// <summary>
		/// Snaps the cover to the resting layout for a finished flip, clearing the drag skew
		/// increments first. The checks for 0 and 1 come first. In a 4-page book, Length/2 - 1 is
		/// 1, so flip 1 takes the plain branch and the mid-book branch never runs.
		/// </summary>
		public void UpdatePageState(int p_currentFlip)
		{
			m_skew.SetIncrement(0, 0);
			m_contentSkew.SetIncrement(0, 0);


			if (p_currentFlip == 0)
			{
				//BackCover normal 
				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(388, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, -4);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 2);
				m_contentRectTransform.sizeDelta = new Vector2(380, 520);

				// Placed at the sibling index of the before-container marker, so the cover is
				// drawn behind the page container.
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());

				m_skew.SetSkew(0, 0);
				GeneralUtils.SetAncPosY(m_rectTransform, -268f);
				GeneralUtils.SetLocalScaleX(m_rectTransform, 1);
				m_contentSkew.SetSkew(0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);
			}
			else if (p_currentFlip == 1)
			{
				//BackConverv normal entre a primeira e a penultima folha
				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());

				m_skew.SetSkew(0, 0);
				GeneralUtils.SetAncPosY(m_rectTransform, -268f);
				GeneralUtils.SetLocalScaleX(m_rectTransform, 1);
				m_contentSkew.SetSkew(0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);

			}
			else if (p_currentFlip == m_bookData.Pages.Length / 2 - 1)
			{
				//Ajuste BackCover na Metade da encadernação (antes) (-1)

				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(388, 544);

				m_pageFlipAnimator.m_FrontCoverController.GetComponent<RectTransform>().sizeDelta = new Vector2(388, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, -4);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 4);
				m_contentRectTransform.sizeDelta = new Vector2(380, 520);

				m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageLeftRawImage.texture;

				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());

				m_skew.SetSkew(0, -10f);
				float posy = -260f; // -260 para UI foward fixo
				GeneralUtils.SetAncPosY(m_rectTransform, posy);

				GeneralUtils.SetLocalScaleX(m_rectTransform, 1);
				m_contentSkew.SetSkew(0, -10f);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);

				// Só seta a imagem de texto se for diferente de vazio
				if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
				{
					m_coverText.SetActive(true);
				}
				else
				{
					m_coverText.SetActive(false);
				}

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 1);

			}
			else if (p_currentFlip == m_bookData.Pages.Length / 2)
			{
				//Ajuste BackCover na Metade da encadernação (depois) (-1)	
				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(400, 544);

				m_pageFlipAnimator.m_FrontCoverController.GetComponent<RectTransform>().sizeDelta = new Vector2(388, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, 0);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 0);
				m_contentRectTransform.sizeDelta = new Vector2(400, 540);

				m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageLeftRawImage.texture;

				// Moved to the after-container marker's sibling index, so the turned cover draws
				// over the page container.
				transform.SetSiblingIndex(m_pageFlipAnimator.m_afterPageContainer.GetSiblingIndex());

				m_skew.SetSkew(0, 0);
				float posy = -258;
				GeneralUtils.SetAncPosY(m_rectTransform, posy);

				GeneralUtils.SetLocalScaleX(m_rectTransform, -1);
				m_contentSkew.SetSkew(0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, -1);
				m_coverText.SetActive(false);

				BookplayerShaderUtils.SetFloat(m_Contents.GetComponent<RawImage>().materialForRendering, BookplayerShaderUtils.m_spShowInnerShadowLeft, 0);
			}
			else
			{
				//BackCover normal (-1)

				GeneralUtils.SetAncPosX(m_rectTransform, 22);
				m_rectTransform.sizeDelta = new Vector2(388, 544);

				GeneralUtils.SetAncPosX(m_contentRectTransform, -4);
				GeneralUtils.SetAncPosY(m_contentRectTransform, 2);
				m_contentRectTransform.sizeDelta = new Vector2(380, 520);

				transform.SetSiblingIndex(m_pageFlipAnimator.m_beforePageContainer.GetSiblingIndex());

				m_skew.SetSkew(0, 0);
				GeneralUtils.SetAncPosY(m_rectTransform, -268f);
				GeneralUtils.SetLocalScaleX(m_rectTransform, 1);
				m_contentSkew.SetSkew(0, 0);
				GeneralUtils.SetLocalScaleX(m_contentRectTransform, 1);

				// Só seta a imagem de texto se for diferente de vazio
				if (m_bookData.Pages[(m_bookData.Pages.Length - 2)].Text_ImgUrl != string.Empty)
				{
					m_coverText.SetActive(true);
				}
				else
				{
					m_coverText.SetActive(false);
				}

				if (p_currentFlip >= m_bookData.Pages.Length / 4)
				{
					m_skew.SetSkew(0, -10 * m_pageFlipAnimator.finalCoverElevationPercentageRigthPart);
					float posy = -268 + 10f * m_pageFlipAnimator.finalCoverElevationPercentageRigthPart;
					GeneralUtils.SetAncPosY(m_rectTransform, posy);
					m_contentSkew.SetSkew(0, -10 * m_pageFlipAnimator.finalCoverElevationPercentageRigthPart);
				}
			}
		}

		/// <summary>
		/// Only acts when the flip index is Length/2 - 2. It lowers the cover as the backward flip
		/// proceeds: progress 0 gives y -258 and skew -10, and progress 1 gives y -268 and skew 0.
		/// The content shows the right page texture meanwhile.
		/// </summary>
		public void OnPageFlipBackwardUpdate(float p_progress, int p_currentFlip)
		{
			float l_relativeinvertedProgress = 1 - p_progress;

			if (p_currentFlip == m_bookData.Pages.Length / 2 - 2)
			{
				float posy = -268 + 10f * l_relativeinvertedProgress;
				GeneralUtils.SetAncPosY(m_rectTransform, posy);
				m_skew.SetSkew(0, -10 * l_relativeinvertedProgress);
			}
			if (p_currentFlip == m_bookData.Pages.Length / 2 - 2)
			{
				m_contentSkew.SetSkew(0, -10 * l_relativeinvertedProgress);
				m_Contents.GetComponent<RawImage>().texture = m_pageFlipAnimator.m_pageRightRawImage.texture;
			}
		}
	}
}
