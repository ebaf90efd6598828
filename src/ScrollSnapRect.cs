/*
 * Turns a ScrollRect into a horizontal pager that snaps to whole pages. Init measures the page
 * width once, lays out the content children as pages, jumps to the starting page and highlights
 * its icon. Drags and the arrow buttons then choose a target page, and Update eases the content
 * toward it while keeping the nearest page's icon highlighted. Arrow and swipe moves are logged to
 * analytics, and pointer events are passed on to optional delegates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent (typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
{

	[SerializeField]
	private int m_startingPage;

	[SerializeField]
	private Button m_prevButton;

	[SerializeField]
	private Button m_nextButton;

	[SerializeField]
	private Color m_selectedColor;

	[SerializeField]
	private Color m_unselectedColor;

	[SerializeField]
	private Transform m_pageSelectionIcons;

	[SerializeField]
	private ScrollRect m_scrollRectComponent;

	[SerializeField]
	private RectTransform m_scrollRectRectangle;

	[SerializeField]
	private float m_decelerationRate = 10f;

	public delegate void AdditionalFunctionForEventTrigger( PointerEventData eventData );
	/// <summary>
	/// These optional callbacks run from the matching event handler after this component's own
	/// handling, and null ones are skipped.
	/// </summary>
	public AdditionalFunctionForEventTrigger AdditionalFunctionForEventTrigger_PointerUp, AdditionalFunctionForEventTrigger_PointerDown, AdditionalFunctionForEventTrigger_Drag, AdditionalFunctionForEventTrigger_BeginDrag, AdditionalFunctionForEventTrigger_EndDrag;

	/// <summary>
	/// This is the largest drag distance still treated as a quick swipe to the next page.
	/// SetPagePositions sets it to the page width.
	/// </summary>
	private float m_fastSwipeThresholdMaxLimit;
	private RectTransform m_container;

	private int m_pageCount;
	private int m_currentPage;

	private Vector2 m_lerpTo;
	private readonly System.Collections.Generic.List<Vector2> m_pagePositions = new System.Collections.Generic.List<Vector2>();

	/// <summary>
	/// The content position is captured at the first OnDrag of a drag, and OnEndDrag measures the
	/// swipe from it.
	/// </summary>
	private Vector2 m_startPosition;

	private readonly System.Collections.Generic.List<Image> m_pageSelectionImages = new System.Collections.Generic.List<Image>();
	private int m_previousPageSelectedIndex;

	private CYDAVIK.StudentHomepage.V1.AnalyticsObject m_arrowsAnalytics;
	private CYDAVIK.StudentHomepage.V1.AnalyticsObject m_swipeAnalytics;

	private bool m_widthInitialized = false;
	private float m_width;

	private CYDAVIK.StudentHomepage.V1.StudentHomepageButtonBehaviour m_ButtonBehaviour;

	/// <summary>
	/// True after a drag and false after an arrow button; it chooses the suffix in
	/// DoTrackingInteraction.
	/// </summary>
	private bool m_swipe = false;

	public bool isDragging { get; private set; }

	public bool isLerping { get; private set; }

	public int currentPage {
		get {
			return m_currentPage;
		}
	}

	void Start ()
	{
		if (m_nextButton)
		{
			m_nextButton.onClick.AddListener( () => {
				m_swipe = false;
				ArrowNextScreen();
			} );    
		}

		if (m_prevButton)
		{
			m_prevButton.onClick.AddListener( () => {
				m_swipe = false;
				ArrowPreviousScreen();
			} );    
		}

		// The button behaviour supplies the analytics id prefix and is searched for among the
		// parent's children, so it can be a sibling.
		m_ButtonBehaviour = transform.parent.GetComponentInChildren<CYDAVIK.StudentHomepage.V1.StudentHomepageButtonBehaviour>();
		if ( m_ButtonBehaviour == null )
		{
			Debug.LogError( "No Button Behaviour found for this object" );
		}
	}

	public void Init( CYDAVIK.StudentHomepage.V1.AnalyticsObject arrowsAnalytics, CYDAVIK.StudentHomepage.V1.AnalyticsObject swipeAnalytics )
	{
		m_arrowsAnalytics = arrowsAnalytics;
		m_swipeAnalytics = swipeAnalytics;
		m_container = m_scrollRectComponent.content;
		m_pageCount = m_container.childCount;
		isLerping = false;

		// InitWidth must come before SetPagePositions, which lays pages out by m_width. SetPage
		// must come after it because it reads the positions list.
		InitWidth();
		SetPagePositions();
		SetPage(m_startingPage);

		InitPageSelection();
		SetPageSelection(m_startingPage);
	}
		
	void Update ()
	{
		//lerp to the current page if needed
		if ((m_container != null) && isLerping)
		{
			// Each frame the content covers a frame-rate scaled share of the remaining gap. At
			// rate 10 and a 0.016 s frame that share is 16%, and it is capped at 1 so a long frame
			// lands exactly on the target.
			float decelerate = Mathf.Min(m_decelerationRate * Time.deltaTime, 1f);
			m_container.anchoredPosition = Vector2.Lerp( m_container.anchoredPosition, m_lerpTo, decelerate );

			// A squared distance under 0.25 means within half a unit. The content then snaps
			// exactly, lerping stops, and the ScrollRect velocity is cleared so inertia does not
			// carry it on.
			if (Vector2.SqrMagnitude(m_container.anchoredPosition - m_lerpTo) < 0.25f)
			{
				m_container.anchoredPosition = m_lerpTo;
				isLerping = false;
				m_scrollRectComponent.velocity = Vector2.zero;
			}

			SetPageSelection( GetNearestPage() );
		}
	}

	void InitWidth()
	{
		// The width is fixed on the first call only, so later Init calls reuse it even if the rect
		// has been resized.
		if ( !m_widthInitialized )
		{
			m_widthInitialized = true;
			m_width = 0.0f;
			CYDAVIK.StudentHomepage.V1.StudentHomepageControl shc = CYDAVIK.StudentHomepage.V1.StudentHomepageControl.Find();
			// The page width is the scroll rect's width plus a margin that differs for the Library
			// homepage location.
			if ( ( shc != null ) && ( shc.m_homepageLocation == CYDAVIK.Core.V1.HomepageLocationEnum.Library ) )
			{
				m_width = m_scrollRectRectangle.rect.width + 5;
			}
			else
			{
				m_width = m_scrollRectRectangle.rect.width + 9;
			}
		}
	}

	void SetPagePositions()
	{
		float width = m_width * (m_pageCount-1);
		float height = 0f;

		m_fastSwipeThresholdMaxLimit = m_width;

		m_container.sizeDelta = new Vector2(width, height);
		m_container.anchoredPosition = new Vector2(width / 2.0f, height / 2.0f);
		m_pagePositions.Clear();

		for (int i = 0; i < m_container.childCount; i++)
		{
			RectTransform child = m_container.GetChild(i).GetComponent<RectTransform>();
			// Pages are spaced m_width apart and centred on zero, and each stored target is the
			// negated offset. With m_width 100 and three pages, width is 200 and the targets are x
			// = 100, 0 and -100 for pages 0, 1 and 2, so the starting x of 100 shows page 0.
			Vector2 childPosition = new Vector2(i * m_width - width / 2f, 0f);

			m_pagePositions.Add( -childPosition );

			LayoutElement layout = child.GetComponent<LayoutElement>();

			if( layout != null )
			{
				// Any existing LayoutElement is replaced, so each page gets a new one whose
				// minimum width is the page width.
				DestroyImmediate(layout);
			}

			layout = child.gameObject.AddComponent<LayoutElement>();

			layout.minWidth = m_width;
		}
	}

	void DoTracking( int aPageIndex )
	{
		// Negative indices log nothing. Otherwise the suffix tells whether aPageIndex lies right
		// or left of m_currentPage, so this must run before m_currentPage changes.
		if ( aPageIndex < 0 )
		{
			return;
		}
		string analyticsId = string.Empty;
		if ( m_currentPage < aPageIndex )
		{
			analyticsId = m_ButtonBehaviour.analyticsId + ":right";
		}
		else if ( m_currentPage > aPageIndex )
		{
			analyticsId = m_ButtonBehaviour.analyticsId + ":left";	
		}
		CYDAVIK.Analytics.V1.AnalyticsReceiver.instance.LogClickEvent( analyticsId );
	}

	void DoTrackingInteraction()
	{
		string analyticsId = null;
		if ( m_swipe )
		{
			analyticsId = string.Format("{0}{1}", m_ButtonBehaviour.analyticsId, ":swipe interaction");
		} 
		else
		{
			analyticsId = string.Format("{0}{1}", m_ButtonBehaviour.analyticsId, ":chevron interaction");
		}
		CYDAVIK.Analytics.V1.AnalyticsReceiver.instance.LogClickEvent( analyticsId );
	}

	/// <summary>
	/// Jumps without animation or analytics, and does nothing until SetPagePositions has filled the
	/// positions.
	/// </summary>
	void SetPage(int aPageIndex) 
	{
		if ( m_pagePositions.Count > 0 )
		{
			aPageIndex = Mathf.Clamp(aPageIndex, 0, m_pageCount-1);
			m_container.anchoredPosition = m_pagePositions[aPageIndex];
			m_currentPage = aPageIndex;
		}
	}
		
	void LerpToPage(int aPageIndex)
	{
		if ( m_pagePositions.Count > 0 )
		{
			// The interaction is logged on every call and before clamping, so a request past
			// either end is still logged.
			DoTrackingInteraction();
			aPageIndex = Mathf.Clamp(aPageIndex, 0, m_pageCount-1);
			m_lerpTo = m_pagePositions[aPageIndex];
			isLerping = true;
			m_currentPage = aPageIndex;
		}
	}

	void LerpToPageSwiped( int aPageIndex )
	{
		if ( aPageIndex != m_currentPage )
		{
			m_swipeAnalytics.Track();
		}
		LerpToPage( aPageIndex );
	}

	void InitPageSelection()
	{
		m_previousPageSelectedIndex = -1;
		m_pageSelectionImages.Clear();
		for (int i = 0; i < m_pageSelectionIcons.childCount; i++)
		{
			Image image = m_pageSelectionIcons.GetChild(i).GetComponent<Image>();

			if (image == null)
			{
				Debug.LogWarning( "Page selection icon at position " + i + " is missing Image component" );
			}

			m_pageSelectionImages.Add( image );
		}
	}

	/// <summary>
	/// aPageIndex must be a valid icon index, so there must be at least as many icons as pages.
	/// Page 0 first resets every icon, while other pages only clear the icon that was highlighted
	/// before.
	/// </summary>
	void SetPageSelection(int aPageIndex)
	{
		if (m_pageSelectionImages.Count > 0)
		{
			if (aPageIndex == 0)
			{
				foreach (var image in m_pageSelectionImages)
				{
					image.color = m_unselectedColor;
				}

				m_pageSelectionImages [0].color = m_selectedColor;

				if (m_prevButton)
				{
					m_prevButton.interactable = false;    
				}

				if (m_nextButton)
				{
					m_nextButton.interactable = true;    
				}
			}
			else if (aPageIndex == (m_pageCount-1) )
			{
				if (m_prevButton)
				{
					m_prevButton.interactable = true;    
				}
				if (m_nextButton)
				{
					m_nextButton.interactable = false;    
				}
			}		
			else
			{
				if (m_prevButton)
				{
					m_prevButton.interactable = true;    
				}
				if (m_nextButton)
				{
					m_nextButton.interactable = true;    
				}
			}

			if (m_previousPageSelectedIndex >= 0)
			{
				m_pageSelectionImages [m_previousPageSelectedIndex].color = m_unselectedColor;
			}

			m_pageSelectionImages [aPageIndex].color = m_selectedColor;
			m_previousPageSelectedIndex = aPageIndex;
		}
	}

	void SetPageSelectionSwiped( int aPageIndex )
	{
		// During a drag, swipe analytics fire each time the highlighted page changes, but not
		// before any page has been highlighted.
		if ( m_previousPageSelectedIndex >= 0 && m_previousPageSelectedIndex != aPageIndex )
		{
			m_swipeAnalytics.Track();
		}
		SetPageSelection( aPageIndex );
	}
		
	void ArrowNextScreen()
	{
		m_arrowsAnalytics.Track();
		NextScreen();
	}
		
	void NextScreen()
	{
		LerpToPage( m_currentPage + 1 );		
	}

	void ArrowPreviousScreen()
	{
		m_arrowsAnalytics.Track();
		PreviousScreen();
	}
		
	void PreviousScreen()
	{
		LerpToPage(m_currentPage - 1);
	}

	/// <summary>
	/// Compares the squared distance to every page target. When there are no targets, the current
	/// page is returned.
	/// </summary>
	int GetNearestPage()
	{
		//based on distance from current position, find nearest page
		Vector2 currentPosition = m_container.anchoredPosition;
		
		float distance = float.MaxValue;

		int nearestPage = m_currentPage;

		for (int i = 0; i < m_pagePositions.Count; i++)
		{
			float testDist = Vector2.SqrMagnitude(currentPosition - m_pagePositions[i]);
			if (testDist < distance)
			{
				distance = testDist;

				nearestPage = i;
			}
		}
		return nearestPage;
	}

	public void OnBeginDrag(PointerEventData aEventData)
	{
		// Stops any running lerp so Update does not pull against the finger. Clearing isDragging
		// makes the next OnDrag record the start position.
		aEventData.Use();
		isLerping = false;
		isDragging = false;

		// run the callback if available
		if (AdditionalFunctionForEventTrigger_BeginDrag != null)
		{
			AdditionalFunctionForEventTrigger_BeginDrag(aEventData);
		}
	}

	public void OnEndDrag(PointerEventData aEventData)
	{
		if (m_container != null)
		{
			// This is set before a page is chosen so that DoTrackingInteraction reports a swipe.
			m_swipe = true;
			float swipe = m_startPosition.x - m_container.anchoredPosition.x;

			// A drag longer than 50 units but shorter than a page width moves one page in the drag
			// direction. Dragging left lowers x, which gives a positive swipe and the next page.
			// Shorter or longer drags snap to the nearest page instead.
			if ((Mathf.Abs(swipe) > 50f) && (Mathf.Abs(swipe) < m_fastSwipeThresholdMaxLimit))
			{
				if ( swipe > 0 )
				{
					NextScreen();
				}
				else
				{
					PreviousScreen();
				}
				m_swipeAnalytics.Track();
			}
			else
			{
				LerpToPageSwiped(GetNearestPage());
			}

			if (AdditionalFunctionForEventTrigger_EndDrag != null)
			{
				AdditionalFunctionForEventTrigger_EndDrag(aEventData);
			}
			isDragging = false;
		}
	}

	public void OnDrag(PointerEventData aEventData)
	{
		if (m_container != null)
		{
			// The first drag event only records the start position, and later ones update the
			// highlight.
			if (!isDragging)
			{
				isDragging = true;

				m_startPosition = m_container.anchoredPosition;
			}
			else
			{
				SetPageSelectionSwiped(GetNearestPage());
			}
		}

		// run the callback if available
		if (AdditionalFunctionForEventTrigger_Drag != null)
		{
			AdditionalFunctionForEventTrigger_Drag(aEventData);
		}
	}

	public void OnPointerDown (PointerEventData aEventData)
	{
		if(AdditionalFunctionForEventTrigger_PointerDown != null )
		{
			AdditionalFunctionForEventTrigger_PointerDown(aEventData);
		}
	}

	public void OnPointerUp (PointerEventData aEventData)
	{
		if(AdditionalFunctionForEventTrigger_PointerUp != null )
		{
			AdditionalFunctionForEventTrigger_PointerUp(aEventData);
		}
	}
}
