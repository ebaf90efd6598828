/*
 * Drives word-by-word reading highlights over a two-page book spread from a playback time.
 * Initialize joins every page's first highlight set into one list in page order. Each
 * UpdateHighlights call maps the time to a spread through page BreakPos values and rebuilds
 * Highlight objects for its two pages when the spread changes. It then finds the word being read
 * and fills all earlier words plus part of the current one. Odd page numbers go to the left
 * container and list, even ones to the right, and a fade from FadeHighlights is undone on the next
 * update.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.BookPlayer.V1.JSON;
using System.Collections.Generic;
using CYDAVIK.BookPlayer.V1.Book;
using DG.Tweening;

namespace CYDAVIK.BookPlayer.V1.Highlight
{
	public class HighlightPlayer : MonoBehaviour 
	{
		public const string PREFAB_NAME = "highlightPlayer_prefab_bookPlayer";
		private const string CONTAINER_NAME = "BookContainer";
		private const string INSTANCE_NAME = "HighlightPlayer";
        private const string UI_BUNDLE_NAME = "book_engine_ui.unity3d";
		/// <summary>
		/// Set by FadeHighlights and cleared by RestoreHighlights; while true, the next
		/// UpdateHighlights undoes the fade before drawing.
		/// </summary>
		private bool m_fade = false;
		private List<Tweener> m_tweenerFadeLeft;
		private List<Tweener> m_tweenerFadeRight;
		/// <summary>
		/// First page of the spread whose highlights are built; a different value in
		/// UpdateHighlights destroys and recreates all Highlight objects.
		/// </summary>
		private int m_currentPage = -1;
		private JsonPage[] m_pageArray;
		/// <summary>
		/// Positions in this list are the general indices that GetHighlightIndexInPage turns into
		/// per-page ones.
		/// </summary>
		private List<JsonHilight> m_highlightList;
		/// <summary>
		/// Highlights of the spread's odd (left) and even (right) page in kept-box order;
		/// ShowHighlights indexes them with the same counter CreateHighlights used.
		/// </summary>
		private List<Highlight> m_HighlightListLeft;
		private List<Highlight> m_HighlightListRight;
		private Color m_highlightColor = new Color(0.9607843f, 0.9647059f, 0.40392157f, 0.4f);
		private PageFlipAnimator m_pageFlipAnimator;


		public static HighlightPlayer Create()
		{
			// SetParent with false keeps the prefab's local transform under the container instead
			// of its world position.
			GameObject _obj = UnityEngine.Object.Instantiate(UIMainManager.m_uiPrefabs.m_uiHighlightPlayer) as GameObject;
			_obj.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
			_obj.name = INSTANCE_NAME;
			return _obj.GetComponent<HighlightPlayer>();		
		}



		/// <summary>
		/// Must run before UpdateHighlights: resets the spread to none, parses the hex colour and
		/// rebuilds the flat list, using only Hilight[0] of each page.
		/// </summary>
		public void Initialize(JsonPage[] pageArray, string highlightColor, PageFlipAnimator pageFlipAnimator)
		{
			m_fade = false;
			m_currentPage = -1;
			m_highlightColor = BookUtils.HexToColor(highlightColor);
			m_pageArray = pageArray;
			m_pageFlipAnimator = pageFlipAnimator;
			m_HighlightListLeft = new List<Highlight>();
			m_HighlightListRight = new List<Highlight>();
			m_highlightList = new List<JsonHilight>();
			foreach (JsonPage page in m_pageArray)
			{
				m_highlightList.AddRange(page.Hilight[0]);
			}
		}



		public void UpdateHighlights(float time)
		{
			if (m_fade)
			{
				RestoreHighlights();
			}
			int actualPageIndex = GetPageIndexByBreakPos(time);
			// Example: BreakPos 0, 5 and 12 on pages 0 to 2 with time 7 gives page 1. Even pages
			// other than 0 fold onto the odd page before them, so a spread is pages n and n+1 for
			// odd n, or pages 0 and 1.
			if (actualPageIndex != 0 && actualPageIndex % 2 == 0)
			{
				//If the page is even --> Do not use it. Must compare page - 1
				actualPageIndex--;			
			}
			// A result of -1 (time before the first break) only clears the highlights.
			if (actualPageIndex != m_currentPage)
			{
				m_currentPage = actualPageIndex;
				ClearHighlights();
				if (actualPageIndex >= 0)
				{
					if (m_pageArray.Length > actualPageIndex)
					{
						CreateHighlights(m_pageArray[actualPageIndex]);
					}
					if (m_pageArray.Length > actualPageIndex + 1)
					{
						CreateHighlights(m_pageArray[actualPageIndex + 1]);
					}
				}
			}

			HighlightLocation highlightLocation = GetHighlightLocation(time);
			if (highlightLocation != null)
			{
				// The word being read lies on a page before this spread, so nothing is drawn.
				if (highlightLocation.m_pageIndex < actualPageIndex)
				{
					return;
				}
				// When the current word is on an even (right) page, the whole previous left page
				// is shown as read; its last word gets progress 1 once time has passed its SndPos
				// plus SndLen. Otherwise the right page is cleared.
				if (highlightLocation.m_pageIndex > 0 && highlightLocation.m_pageIndex % 2 == 0)
				{
					JsonPage page = m_pageArray[highlightLocation.m_pageIndex - 1];
					ShowHighlights(page, page.Hilight[0].Length - 1 , time, true);
				}
				else
				{
					HideRightHighlights();
				}
				ShowHighlights(m_pageArray[highlightLocation.m_pageIndex], highlightLocation.m_highlightIndex , time, highlightLocation.m_pageIndex % 2 == 1);
			}

		}

		/// <summary>
		/// Makes one hidden Highlight per kept box of each word, placing it in the left or right
		/// container by the parity of the word's Page number.
		/// </summary>
		private void CreateHighlights(JsonPage page)
		{
			Highlight highlight;
			int? previousWordRightX = null;
			int? previousWordY = null;
			int word = 0;
			for(int index = 0; index < page.Hilight[0].Length; index++)
			{
				for(int boxIndex = 0; boxIndex < page.Hilight[0][index].Boxes.Length; boxIndex++)
				{
					JsonBox box = page.Hilight[0][index].Boxes[boxIndex];
					int initialPos = box.X;

					// On the same row a box starts at the previous kept box's right edge, so
					// adjacent boxes join. A box is dropped if it starts left of that edge and is
					// at most 2 wide, or starts more than 4 left of it; e.g. edge 100 and X 95 is
					// dropped. Dropped boxes move neither the edge nor the counter.
					if (previousWordRightX.HasValue)
					{
						//If the Y is the same
						if (previousWordY == box.Y)
						{
							initialPos = previousWordRightX.Value;
							if (((box.X < initialPos)  && (box.Width <= 2)) || (box.X + 4 < initialPos))
							{
								continue;
							}
						}
					}
					if (int.Parse(page.Hilight[0][index].Page) % 2 == 1)
					{
						highlight = Highlight.Create(m_pageFlipAnimator.m_pageHighlightContainerLeft);
					}
					else
					{
						highlight = Highlight.Create(m_pageFlipAnimator.m_pageHighlightContainerRight);
					}
					// The page's final box is given a copy of its JsonBox rather than the shared
					// instance.
					if (index == page.Hilight[0].Length - 1 && boxIndex == page.Hilight[0][index].Boxes.Length - 1)
					{
						JsonBox box2 = new JsonBox();
						box2.X = box.X;
						box2.Y = box.Y;
						box2.Width = box.Width;
						box2.Height = box.Height;
						highlight.Initialize(box2, initialPos, page.Hilight[0][index].SndLen, m_highlightColor, word);
					}
					else
					{					
						highlight.Initialize(box, initialPos, page.Hilight[0][index].SndLen, m_highlightColor, word);
					}
					word++;
					highlight.m_highlightForeground.enabled = false;
					if (int.Parse(page.Hilight[0][index].Page) % 2 == 1)
					{
						m_HighlightListLeft.Add(highlight);
					}
					else
					{
						m_HighlightListRight.Add(highlight);
					}

					previousWordRightX = box.X + box.Width;
					previousWordY = box.Y;
				}
			}
		}



		/// <summary>
		/// Marks words 0..index as read. Earlier words get full progress on every box, and the
		/// current word gets boxes up to the one GetBoxIndex picks, with its partial fill. The skip
		/// test must match CreateHighlights so the counter reaches the same Highlight objects.
		/// </summary>
		private void ShowHighlights(JsonPage page, int index, float time, bool leftPage)
		{
			Highlight highlight;
			int? previousWordRightX = null;
			int? previousWordY = null;
			int word = 0;
			float position;
			int jsonBoxIndex;

			for(int jsonIndex = 0; jsonIndex <= index; jsonIndex++)
			{
				position = 1;
				if (jsonIndex == index)
				{
					jsonBoxIndex = GetBoxIndex(page.Hilight[0][jsonIndex], time, out position);
				}
				else
				{
					jsonBoxIndex = page.Hilight[0][jsonIndex].Boxes.Length - 1;
				}
				for(int boxIndex = 0; boxIndex <= jsonBoxIndex; boxIndex++)
				{
					if (leftPage)
					{
						// The entry is enabled before the skip test; a dropped box leaves the
						// counter unchanged, so the next kept box sets that same entry.
						highlight = m_HighlightListLeft[word];
					}
					else
					{
						highlight = m_HighlightListRight[word];
					}
					highlight.m_highlightForeground.enabled = true;
					JsonBox box = page.Hilight[0][jsonIndex].Boxes[boxIndex];
					int initialPos = box.X;

					if (previousWordRightX.HasValue)
					{
						//If the Y is the same
						if (previousWordY == box.Y)
						{
							initialPos = previousWordRightX.Value;
							if (((box.X < initialPos)  && (box.Width <= 2)) || (box.X + 4 < initialPos))
							{
								continue;
							}
						}
					}
					// Only the last shown box of the current word carries partial progress;
					// position stays 1 for words before index.
					if (boxIndex == jsonBoxIndex)
					{
						highlight.SetHighlightProgress(position);
					}
					else
					{						
						highlight.SetHighlightProgress(1);
					}
					previousWordRightX = box.X + box.Width;
					previousWordY = box.Y;

					word++;
				}
			}
			// Entries past the last kept box are hidden, so seeking backwards removes later fills.
			if (leftPage)
			{
				for(int index2 = word; index2 < m_HighlightListLeft.Count; index2++)
				{
					m_HighlightListLeft[index2].m_highlightForeground.enabled = false;
				}
			}
			else
			{
				for(int index2 = word; index2 < m_HighlightListRight.Count; index2++)
				{
					m_HighlightListRight[index2].m_highlightForeground.enabled = false;
				}
			}
		}



		public void HideLeftHighlights()
		{
			foreach (Highlight word in m_HighlightListLeft)
			{
				word.m_highlightForeground.enabled = false;
			}
		}



		public void HideRightHighlights()
		{
			foreach (Highlight word in m_HighlightListRight)
			{
				word.m_highlightForeground.enabled = false;
			}
		}



		/// <summary>
		/// Destroys the Highlight GameObjects and empties both lists; UpdateHighlights calls it
		/// whenever the spread changes.
		/// </summary>
		public void ClearHighlights()
		{
			foreach (Highlight word in m_HighlightListLeft)
			{
				Destroy(word.gameObject);
			}
			foreach (Highlight word in m_HighlightListRight)
			{
				Destroy(word.gameObject);
			}
			m_HighlightListLeft.Clear();
			m_HighlightListRight.Clear();
		}



		/// <summary>
		/// Returns the page before the first page whose BreakPos is after time, skipping pages
		/// without one. It gives -1 if page 0's BreakPos is after time, and the last page if no
		/// BreakPos is.
		/// </summary>
		private int GetPageIndexByBreakPos(float time)
		{
			for (int i = 0; i < m_pageArray.Length; i++)
			{
				if (m_pageArray[i].BreakPos != null)
				{
					if (m_pageArray[i].BreakPos != null && time < m_pageArray[i].BreakPos)
					{
						return i - 1;
					}
				}
			}
			return m_pageArray.Length - 1;
		}



		/// <summary>
		/// Finds the entry whose interval from its own SndPos up to the next entry's SndPos holds
		/// time. The last entry has no successor, so it counts only until the BreakPos of the
		/// second-to-last page. Returns null before the first entry or past that bound.
		/// </summary>
		private HighlightLocation GetHighlightLocation(float time)
		{
			int index = 0;

			for (index = 0; index < m_highlightList.Count - 1; index++)
			{
				JsonHilight highlight = m_highlightList[index];
				JsonHilight nextHighlight = m_highlightList[index + 1];
				if (time >= highlight.SndPos && time < nextHighlight.SndPos)
				{
					HighlightLocation highlightLocation = new HighlightLocation();
					highlightLocation.m_pageIndex = int.Parse(highlight.Page);
					highlightLocation.m_highlightIndex = GetHighlightIndexInPage(index);
					return highlightLocation;
				}
			}
			if (m_highlightList.Count > 0)
			{
				JsonHilight highlight = m_highlightList[m_highlightList.Count - 1];
				if (time >= highlight.SndPos)
				{
					if (m_pageArray[m_pageArray.Length - 2].BreakPos != null
					    && time < m_pageArray[m_pageArray.Length - 2].BreakPos)
					{
						HighlightLocation highlightLocation = new HighlightLocation();
						highlightLocation.m_pageIndex = int.Parse(highlight.Page);
						highlightLocation.m_highlightIndex = GetHighlightIndexInPage(m_highlightList.Count - 1);
						return highlightLocation;
					}
				}
			}
			return null;
		}



		/// <summary>
		/// Counts the preceding entries that share the same Page value; e.g. pages 1,1,2,2,2 with
		/// general index 4 walk back to index 1 (page 1) and return 4 - 2 = 2.
		/// </summary>
		private int GetHighlightIndexInPage(int generalIndex)
		{
			if (generalIndex == 0)
			{
				return 0;
			}
			int index = 0;
			for(index = generalIndex - 1; index >= 0; index--)
			{
				int actualHighlightPage = int.Parse(m_highlightList[index].Page);
				int currentHighlightPage = int.Parse(m_highlightList[generalIndex].Page);

				if (actualHighlightPage != currentHighlightPage)
				{
					return generalIndex - (index + 1);
				}
			}
			return generalIndex;
		}



		/// <summary>
		/// Highlights built later take the colour through m_highlightColor in CreateHighlights.
		/// </summary>
		public void ChangeHighlightColor(Color p_color)
		{
			m_highlightColor = p_color;
			foreach(Highlight word in m_HighlightListLeft)
			{
				word.m_highlightForeground.color = p_color;
			}
			foreach(Highlight word in m_HighlightListRight)
			{
				word.m_highlightForeground.color = p_color;
			}
		}



		/// <summary>
		/// DOFade tweens each foreground's alpha to 0 over duration; the tweens are kept so
		/// RestoreHighlights can kill them.
		/// </summary>
		public void FadeHighlights(float duration)
		{
			m_fade = true;
			m_tweenerFadeLeft = new List<Tweener>();
			m_tweenerFadeRight = new List<Tweener>();
			foreach(Highlight highlight in m_HighlightListLeft)
			{
				m_tweenerFadeLeft.Add(highlight.m_highlightForeground.DOFade(0.0f, duration));
			}
			foreach(Highlight highlight in m_HighlightListRight)
			{
				m_tweenerFadeRight.Add(highlight.m_highlightForeground.DOFade(0.0f, duration));
			}
		}



		/// <summary>
		/// Empties each foreground's fill without disabling it.
		/// </summary>
		public void HideHighlights()
		{
			Highlight _highlight = null;
			for(int i = 0; i < m_HighlightListLeft.Count; i++)
			{
				_highlight = m_HighlightListLeft[i];
				_highlight.m_highlightForeground.fillAmount = 0;
			}
			for(int i = 0; i < m_HighlightListRight.Count; i++)
			{
				_highlight = m_HighlightListRight[i];
				_highlight.m_highlightForeground.fillAmount = 0;
			}
		}



		/// <summary>
		/// Killing the tweens stops further alpha changes, and resetting the colour restores the
		/// alpha of m_highlightColor. It expects FadeHighlights to have created the tween lists.
		/// </summary>
		public void RestoreHighlights()
		{
			m_fade = false;
			foreach(Tweener highlight in m_tweenerFadeLeft)
			{
				highlight.Kill();
			}
			foreach(Tweener highlight in m_tweenerFadeRight)
			{
				highlight.Kill();
			}
			foreach(Highlight highlight in m_HighlightListLeft)
			{
				highlight.m_highlightForeground.color = m_highlightColor;
			}
			foreach(Highlight highlight in m_HighlightListRight)
			{
				highlight.m_highlightForeground.color = m_highlightColor;
			}
		}



		/// <summary>
		/// Splits the word's SndLen across its boxes in proportion to box width. Example: widths 30
		/// and 10, SndLen 2, time 1 past SndPos gives fraction 0.5; box 0 ends at 0.75, so position
		/// = 1 - (0.75 - 0.5)/0.75 ≈ 0.67. At or past the end it gives the last box with position
		/// 1.
		/// </summary>
		private int GetBoxIndex(JsonHilight hilight, float time, out float position)
		{
			float timeInContainer = time - hilight.SndPos;
			int boxesWidth = 0;
			int index;
			for(index = 0; index < hilight.Boxes.Length; index++)
			{
				boxesWidth += hilight.Boxes[index].Width;
			}


			int accumulatedWidth = 0;
			for(int index2 = 0; index2 < hilight.Boxes.Length; index2++)
			{
				JsonBox box = hilight.Boxes[index2];
				accumulatedWidth +=  box.Width;
				if (timeInContainer/hilight.SndLen < accumulatedWidth/(float)boxesWidth)
				{
					float boxRatio = box.Width/(float)boxesWidth;
					position = 1.0f - (accumulatedWidth/(float)boxesWidth - timeInContainer/hilight.SndLen)/boxRatio;
					return index2;
				}
			}
			position = 1;
			return hilight.Boxes.Length - 1;
		}

		/// <summary>
		/// Page number parsed from the entry's Page string, and the entry's index among that page's
		/// entries.
		/// </summary>
		public class HighlightLocation
		{
			public int m_pageIndex;
			public int m_highlightIndex;
		}
	}
}
