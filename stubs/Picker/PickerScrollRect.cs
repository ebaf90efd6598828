// Stand-in for the picker wheel asset's PickerScrollRect (namespace Picker), written from the app's calls in
// SmallRowCellPicker and ParentSettingsUserProfilePage: a scroll rect whose items are the children of its content
// (its own transform when no content is set), each named by its value. One item is selected (the first until
// ScrollTo or a drag picks another); OnValueChanged is raised when the selection changes. Headless there is no scrolling
// or layout to fix: ScrollTo selects at once, FixLayout does nothing, and a drag, once it ends, moves the selection by
// one item for each item height the pointer went up (down: back), as the wheel settles on the item at its centre.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Picker
{
	public class PickerScrollRect : ScrollRect
	{
		private int m_selectedIndex;
		private Vector2 m_dragStart;

		public event Action OnValueChanged;

		private Transform Items
		{
			get { return content != null ? content : transform; }
		}

		public int ItemCount
		{
			get { return Items.childCount; }
		}

		/// <summary>The name of the last item, or null when there is none.</summary>
		public string LastItemName
		{
			get { return ItemCount > 0 ? Items.GetChild(ItemCount - 1).name : null; }
		}

		/// <summary>Starts over from the first item.</summary>
		public void InitItems()
		{
			m_selectedIndex = 0;
		}

		public void FixLayout()
		{
		}

		public Transform GetSelectedItem()
		{
			if (m_selectedIndex < 0 || m_selectedIndex >= ItemCount)
			{
				return null;
			}
			return Items.GetChild(m_selectedIndex);
		}

		public GameObject GetItemByName(string itemName)
		{
			int index = IndexOf(itemName);
			return index >= 0 ? Items.GetChild(index).gameObject : null;
		}

		public bool HasItem(string itemName)
		{
			return IndexOf(itemName) >= 0;
		}

		/// <summary>Selects the item of that name; false when there is none.</summary>
		public bool ScrollTo(string itemName, bool immediate)
		{
			int index = IndexOf(itemName);
			if (index < 0)
			{
				return false;
			}
			Select(index);
			return true;
		}

		private void Select(int index)
		{
			if (index != m_selectedIndex)
			{
				m_selectedIndex = index;
				if (OnValueChanged != null)
				{
					OnValueChanged();
				}
			}
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, eventData.pressEventCamera, out m_dragStart);
		}

		public override void OnDrag(PointerEventData eventData)
		{
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			Vector2 end;
			float itemHeight = ItemCount > 0 ? ((RectTransform)Items.GetChild(0)).rect.height : 0f;
			if (itemHeight > 0f && RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, eventData.pressEventCamera, out end))
			{
				Select(Mathf.Clamp(m_selectedIndex + Mathf.RoundToInt((end.y - m_dragStart.y) / itemHeight), 0, ItemCount - 1));
			}
		}

		/// <summary>Adds a copy of the last item at the end, named (and, where it has a Text, showing) itemName.</summary>
		public void AddDuplicateItemFromLast(string itemName)
		{
			if (ItemCount == 0)
			{
				return;
			}
			GameObject last = Items.GetChild(ItemCount - 1).gameObject;
			GameObject copy = Instantiate(last, Items);
			copy.name = itemName;
			Text text = copy.GetComponent<Text>();
			if (text != null)
			{
				text.text = itemName;
			}
		}

		private int IndexOf(string itemName)
		{
			for (int i = 0; i < ItemCount; i++)
			{
				if (Items.GetChild(i).name == itemName)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
