using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

namespace CYDAVIK.Core.V1.UI{ 
	
	[SelectionBase]
	[RequireComponent(typeof(RectTransform))]
	public class NavigationSwipableScrollList : UIBehaviour, ILayoutController, ICanvasElement, IPointerDownHandler, IPointerUpHandler, ILayoutGroup, IScrollHandler
	{

		#region Inspector Properties and Ivars
		[SerializeField]
		private RectTransform m_Content;
		public RectTransform content { get { return m_Content; } set { m_Content = value; }}

		[SerializeField]
		private Orientation m_Orientation; 
		public Orientation orientation { get { return m_Orientation; } set { m_Orientation = value; }}
		public enum Orientation {
			VERTICAL,
			HORIZONTAL
		}
		
		
		[SerializeField]
		private NavigationMode m_NavigationMode;
		public NavigationMode navigationMode { get { return m_NavigationMode; } set { m_NavigationMode = value; }}
		public enum NavigationMode {
			CLAMPED,
			INFINITE
		}
		#endregion

		#region ivars
		protected DrivenRectTransformTracker m_Tracker;

		private Vector2 m_pointerDownPosition;
		private bool m_isPointerDown;

		[SerializeField]
		private float m_swipeThreshold = 20;

		protected float   m_switchCooldown = -1f;
		private Vector2   m_ContentStartPosition = Vector2.zero;
		private bool      m_reorderedChildren = false;
		private bool      m_availableSwipe = true;
		 
		[System.NonSerialized]
		private List<RectTransform> m_itensList = new List<RectTransform>(); 
		private RectTransform m_ViewRect;

		[SerializeField]
		private Button m_previousButton;
		[SerializeField]
		private Button m_nextButton;

		[SerializeField]
		private RectTransform m_ItemSelected;

		[SerializeField]
		private int m_ItemSelectedIndex = 0;
		#endregion //Inspector Properties and Ivars



		#region Event Declarations
		[System.Serializable]
		public class ScrollListEvent : UnityEvent<int> {}
		[SerializeField] private SelectPreviousItemEvent m_OnPrevious = new SelectPreviousItemEvent();
		public  SelectPreviousItemEvent onPrevious { get { return m_OnPrevious; } set { m_OnPrevious = value; } }

		[SerializeField] private SelectNextItemEvent m_OnNext = new SelectNextItemEvent();
		public SelectNextItemEvent onNext { get { return m_OnNext; } set { m_OnNext = value; } }

		[SerializeField] private SelectItemEvent m_OnSelect = new SelectItemEvent();
		public SelectItemEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }

		[SerializeField] private ScrollListEvent      m_OnChangeSelection = new ScrollListEvent();
		public  ScrollListEvent onChangeSelection     { get { return m_OnChangeSelection; } set { m_OnChangeSelection = value; } }

		// This event delegate is triggered when the selection on the list is "selected" by a fixed second tap on the selected item
		// Selection event
		[System.Serializable] public class SelectItemEvent : UnityEvent { }

		// This event delegate is triggered when list get "previous" selection 
		// Change Selection event
		[System.Serializable] public class SelectPreviousItemEvent : UnityEvent { }

		// This event delegate is triggered when list get "Next" selection 
		// Change Selection event
		[System.Serializable] public class SelectNextItemEvent : UnityEvent { }
		#endregion


		#region Getters and Setters
		public float switchCooldown     
		{ 
			get{
				return m_switchCooldown; 
			} set{ 
				m_switchCooldown = value; 
			}
		}

		/// <summary>
		/// The previous button.
		/// </summary>
		public Button previousButton
		{ 
			get{
				return m_previousButton; 
			}set{
				
				if(m_previousButton != null) m_previousButton.onClick.RemoveListener(PreviousButtonClicked);
				
				m_previousButton = value;
				
				if(m_previousButton != null) m_previousButton.onClick.AddListener(PreviousButtonClicked);
			}
		}

		/// <summary>
		/// The next button.
		/// </summary>
		public Button nextButton
		{ 
			get{
				return m_nextButton; 
			}set{
				if(m_nextButton != null) m_nextButton.onClick.RemoveListener(NextButtonClicked);
				
				m_nextButton = value;
				
				if(m_nextButton != null) m_nextButton.onClick.AddListener(NextButtonClicked);
			}
		}

		/// <value>
		/// The last retreived list of all active itens
		/// </value>
		protected List<RectTransform> itensList{ get { return m_itensList; } } 

		/// <value>
		/// The item that is currently selected
		/// </value>
		public RectTransform itemSelected{ get { return m_ItemSelected; } }

		/// <value>
		/// The index of the item that is currently selected
		/// </value>
		public int itemSelectedIndex
		{ 
			get { return m_ItemSelectedIndex; }
			set
			{ 
				m_ItemSelectedIndex = value;

				selectItem(m_ItemSelectedIndex);
				SetContentAnchoredPosition ();
			}
		}

		protected RectTransform viewRect
		{
			get
			{
				if (m_ViewRect == null)
					m_ViewRect = transform as RectTransform;
				return m_ViewRect;
			}
		}

		public bool availableSwipe
		{
			get { return m_availableSwipe; }
			set { m_availableSwipe = value; }
		}
		#endregion

		protected override void Awake ()
		{
			addChildItens ();
		}
		
		protected override void Start ()
		{
			selectItem (m_ItemSelectedIndex);
			Invoke ("SetContentAnchoredPosition", 0.01f);
		}

		public void Initialize(
			NavigationMode navigation,
			Orientation orientation,
			Button previousButton, 
			Button nextButton, 
			int itemSelected)
		{
			m_Orientation = orientation;
			m_NavigationMode = navigation;
			if (isActiveAndEnabled) { this.previousButton = previousButton; this.nextButton = nextButton; }
			else { m_previousButton = previousButton; m_nextButton = nextButton; }
			m_ItemSelectedIndex = itemSelected;

			addChildItens ();
			selectItem (m_ItemSelectedIndex);
			SetContentAnchoredPosition ();
		}
		
		

		/// <summary>
		/// Adds all active itens from the content list.
		/// </summary>
		protected void addChildItens()
		{
			m_itensList.Clear ();

			for(int i = 0; i < content.childCount; i++)
			{
				RectTransform child = content.GetChild(i) as RectTransform;
				if (child == null)
					continue;
		
				ILayoutIgnorer ignorer = child.GetComponent (typeof(ILayoutIgnorer)) as ILayoutIgnorer;
				if (child.gameObject.activeInHierarchy) 
				{
					if (ignorer == null || !ignorer.ignoreLayout) {
						m_itensList.Add (child); 
					}
				}
			}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			
			if(m_previousButton) m_previousButton.onClick.AddListener(PreviousButtonClicked);
			if(m_nextButton) m_nextButton.onClick.AddListener(NextButtonClicked);

			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
		
			m_Tracker.Clear();
		}
		
		protected override void OnDisable()
		{
			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
			if(m_previousButton) m_previousButton.onClick.RemoveListener(PreviousButtonClicked);
			if(m_nextButton) m_nextButton.onClick.RemoveListener(NextButtonClicked);
			
			
			m_reorderedChildren = false;
			
			base.OnDisable();
		}
		
		public override bool IsActive()
		{
			return base.IsActive() && m_Content != null;
		}
		
		
		private void EnsureChildrenReorder()
		{			
			if (m_reorderedChildren || CanvasUpdateRegistry.IsRebuildingLayout ())
				return;
			
			Canvas.ForceUpdateCanvases();
		}
		
		
		/// <summary>
		/// Sets the layout horizontal. Not used here.
		/// </summary>
		public virtual void SetLayoutHorizontal()
		{}
		
		/// <summary>
		/// Sets the layout vertical. not used here.
		/// </summary>
		public virtual void SetLayoutVertical()
		{}
		
		/// <summary>
		/// Used only to do a simple check.
		/// </summary>
		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
		}
		
		public virtual void Rebuild(CanvasUpdate executing)
		{
			if(executing == CanvasUpdate.PostLayout)
			{
				m_reorderedChildren = true;
			}
		}
		
		public virtual void GraphicUpdateComplete()
		{}
		public virtual void LayoutComplete()
		{}
		
		/// <summary>
		/// Sets the horizontal content position for the right layour calucation.
		/// </summary>
		protected virtual void SetContentAnchoredPosition()
		{
			if (m_ItemSelected == null)
				return;
			if (m_Orientation == Orientation.HORIZONTAL) 
			{
				float centerPositionX = -(m_ItemSelected.anchoredPosition.x + m_ContentStartPosition.x - (m_ItemSelected.rect.width * m_ItemSelected.pivot.x));
				Vector2 newPosition = new Vector2(m_ContentStartPosition.x + centerPositionX, m_Content.anchoredPosition.y);
				m_Content.anchoredPosition = newPosition; 
			}
			else 
			{
				float centerPositionY = -(m_ItemSelected.anchoredPosition.y + m_ContentStartPosition.y - (m_ItemSelected.rect.height * m_ItemSelected.pivot.y));
				Vector2 newPosition = new Vector2(m_Content.anchoredPosition.x, m_ContentStartPosition.y + centerPositionY);
				m_Content.anchoredPosition = newPosition; 
			}
		}

		/// <summary>
		/// Triggers an event for the select callback.
		/// </summary>
		private void ProcessOnSelect() 
		{ 
			if (indexOf(m_ItemSelected) < 0)
				return;
			
			selectItem(indexOf(m_ItemSelected)); 
			onSelect.Invoke();
		}
			
		/// <summary>
		/// Gets calles then pressed the previous button.
		/// </summary>
		public virtual void PreviousButtonClicked()
		{
			StartCoroutine (BlockSwitch ());
			
			m_ItemSelectedIndex--;

			if(m_ItemSelectedIndex < 0)
			{
				if(m_NavigationMode == NavigationMode.INFINITE)
					m_ItemSelectedIndex = m_itensList.Count - 1;
				else
					m_ItemSelectedIndex = 0;
			}
			
			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
						
			onPrevious.Invoke();
		}
		
		/// <summary>
		/// Gets calles then pressed the next button.
		/// </summary>
		private void NextButtonClicked()
		{
			StartCoroutine (BlockSwitch ());

			m_ItemSelectedIndex++;

			if(m_ItemSelectedIndex >= m_itensList.Count)
			{
				if(m_NavigationMode == NavigationMode.INFINITE)
					m_ItemSelectedIndex = 0;
				else
					m_ItemSelectedIndex = m_itensList.Count - 1;
			}
			
			selectItem(m_ItemSelectedIndex);
			SetContentAnchoredPosition();
			
			onNext.Invoke();
		}

		/// <summary>
		/// Prevents from double tap;
		/// </summary>
		/// <returns>The switch</returns>
		protected IEnumerator BlockSwitch()
		{
			if (previousButton != null) previousButton.interactable = false;
			if (nextButton != null) nextButton.interactable = false;
			yield return new WaitForSeconds(switchCooldown);
			if (previousButton != null) previousButton.interactable = true;
			if (nextButton != null) nextButton.interactable = true;
		}
		
		/// <summary>
		/// Selects the item.
		/// </summary>
		/// <param name="itemObject">Item object.</param>
		public void selectItem(RectTransform itemObject)
		{
			if (indexOf (itemObject) < 0)
				return;

			selectItem (indexOf (itemObject));
		}

		/// <summary>
		/// Selects the item.
		/// </summary>
		/// <param name="itemNum">Item number.</param>
		public void selectItem(int itemNum)
		{
			if (itemNum < 0 || itemNum >= m_itensList.Count)
				return;
			var itemObject = m_itensList.GetRange(itemNum, 1)[0];
			
			m_ItemSelected = itemObject;

		}

		/// <summary>
		/// Gets the index of a item.
		/// </summary>
		/// <returns>The of.</returns>
		/// <param name="itemObject">Item object.</param>
		public int indexOf(RectTransform itemObject)
		{
			return m_itensList.IndexOf(itemObject);
		}


		/// <summary>
		/// Adds a item.
		/// </summary>
		/// <param name="newItem">The new item.</param>
		public void AddItem(RectTransform newItem)
		{
			m_itensList.Add(newItem);
			newItem.parent = m_Content;
			SetContentAnchoredPosition ();
		}

		/// <summary>
		/// Adds a item at position.
		/// </summary>
		/// <param name="newItem">The new item.</param>
		/// <param name="pos">Position.</param>
		public void AddItemAtPosition(RectTransform newItem, int pos)
		{
			m_itensList.Insert(pos, newItem);
			newItem.parent = m_Content;
			SetContentAnchoredPosition ();
		}

		/// <summary>
		/// Removes a item.
		/// </summary>
		/// <param name="itemToRemove">Item to remove.</param>
		public void RemoveItem(RectTransform itemToRemove)
		{
			m_itensList.Remove(itemToRemove);
			itemToRemove.parent = null;
			SetContentAnchoredPosition ();
		}

		/// <summary>
		/// Removes a item.
		/// </summary>
		/// <param name="indexToRemove">Index to remove.</param>
		public void RemoveItem(int indexToRemove)
		{
			m_itensList.RemoveAt(indexToRemove);
		}

		#region Input Events
		/// <summary>
		/// Raises the pointer down event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerDown(PointerEventData eventData)
		{
			m_isPointerDown = true;
			m_pointerDownPosition = eventData.position;
		}
		
		/// <summary>
		/// Raises the pointer up event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerUp(PointerEventData eventData)
		{
			//Taps outside of the scrollrect only triggers a click, no swipe
			if (m_isPointerDown) 
			{
				m_isPointerDown = false;
				Vector2 pointerDelta = eventData.position - m_pointerDownPosition;
				
				// If triggers a swipe
				if(pointerDelta.magnitude > m_swipeThreshold && m_availableSwipe)
				{
					//Get vectors for decison engine
					Vector2 mainAxisVector,secAxisVector;
					if(orientation == Orientation.HORIZONTAL)
					{
						mainAxisVector = new Vector2(1f,0f);
					}
					else
					{
						mainAxisVector = new Vector2(0f, 1f);
					}
					secAxisVector = new Vector2(mainAxisVector.y, mainAxisVector.x);
					
					//Calculate projection on main and secondary axes
					float mainAxisDelta = Vector2.Dot(pointerDelta, mainAxisVector) / pointerDelta.magnitude;
					float secAxisDelta = Vector2.Dot(pointerDelta, secAxisVector) / pointerDelta.magnitude;
					
					if(Mathf.Abs(mainAxisDelta) > Mathf.Abs(secAxisDelta))
					{
						if(mainAxisDelta > 0)
							NextButtonClicked();
						else
							PreviousButtonClicked();
						
						eventData.Use();
					}
				}               
				// Process for on select event
				else
				{
					ProcessOnSelect();
				}
			}
		}
		#endregion


		Transform ICanvasElement.transform
		{
			get { return transform; }
		}
		
		/// <summary>
		/// Is the layout Destroyed.
		/// </summary>
		bool ICanvasElement.IsDestroyed()
		{
			return IsDestroyed();
		}
	}
}
