/*
 * Wraps two picker scroll columns as one two-column picker. Awake subscribes to each column's
 * value change. Once both columns have been scrolled to a requested value through the set methods,
 * any later change where both selected items hold a Text component raises OnValuesChanged. A
 * column's value is read as its selected item's GameObject name, and columns are addressed by the
 * numbers 1 and 2.
 */
using System.Collections;
using System.Collections.Generic;
using Picker;
using UnityEngine;
using UnityEngine.UI;

public class SmallRowCellPicker : MonoBehaviour
{
    [SerializeField]
    private PickerScrollRect m_pickerColumnOneScrollRect;

    [SerializeField]
    private PickerScrollRect m_pickerColumnTwoScrollRect;

    [SerializeField]
    private Animator m_pickerAnimator;

    /// <summary>
    /// Set only when setPickerScrollRectValue scrolls column one successfully, and the same holds
    /// for twoSet with column two; together they gate IsInitialized and so the change event.
    /// </summary>
    private bool oneSet;

    private bool twoSet;

    public delegate void ValuesChanged();

    private ValuesChanged valuesChanged;

    [HideInInspector]
    public string pickerColumnOneValue
    {
        get
        {
            // Returns the item's GameObject name rather than its text, and only when the selected
            // item carries a Text component; otherwise it returns an empty string.
            if (m_pickerColumnOneScrollRect != null && m_pickerColumnOneScrollRect.GetSelectedItem() != null && m_pickerColumnOneScrollRect.GetSelectedItem().GetComponent<Text>() != null)
            {
                return m_pickerColumnOneScrollRect.GetSelectedItem().gameObject.name;
            }

            return string.Empty;
        }
    }

    [HideInInspector]
    public string pickerColumnTwoValue
    {
        get
        {
            if (m_pickerColumnTwoScrollRect != null && m_pickerColumnTwoScrollRect.GetSelectedItem() != null && m_pickerColumnTwoScrollRect.GetSelectedItem().GetComponent<Text>() != null)
            {
                return m_pickerColumnTwoScrollRect.GetSelectedItem().gameObject.name;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Custom accessors route subscriptions to the private delegate, so OnAnyValuesChanged can
    /// check it for null and invoke it.
    /// </summary>
    public event ValuesChanged OnValuesChanged
    {
        add
        {
            valuesChanged += value;
        }
        remove
        {
            valuesChanged -= value;
        }
    }

    public void SetActiveState(bool p_state)
    {
        Color stateColor = (!p_state) ? Color.gray : Color.black;
    }

    public bool IsInitialized
    {
        get
        {
            return oneSet && twoSet;
        }
    }

    private void Awake()
    {
        m_pickerColumnOneScrollRect.OnValueChanged += OnAnyValuesChanged;
        m_pickerColumnTwoScrollRect.OnValueChanged += OnAnyValuesChanged;
    }

    public void FixLayout()
    {
        m_pickerColumnOneScrollRect.FixLayout();
        m_pickerColumnTwoScrollRect.FixLayout();
    }

    public void InitColumns()
    {
        m_pickerColumnOneScrollRect.InitItems();
        m_pickerColumnTwoScrollRect.InitItems();
    }

    public void AddItemFromLast(int column, string name)
    {
        PickerScrollRect pickerScrollRect = GetPickerScrollRect(column);

        if (pickerScrollRect != null)
        {
            pickerScrollRect.AddDuplicateItemFromLast(name);
        }
    }

    /// <summary>
    /// Index is 1-based, and any value other than 1 or 2 returns null, which AddItemFromLast treats
    /// as a no-op.
    /// </summary>
    public PickerScrollRect GetPickerScrollRect(int index)
    {
        PickerScrollRect result = null;

        switch (index)
        {
            case 1:
                result = m_pickerColumnOneScrollRect;
                break;

            case 2:
                result = m_pickerColumnTwoScrollRect;
                break;
        }

        return result;
    }

    private void OnAnyValuesChanged()
    {
        // Fires only after both columns were initialized and both currently have a non-empty
        // selected value.
        if (IsInitialized && !string.IsNullOrEmpty(pickerColumnOneValue) && !string.IsNullOrEmpty(pickerColumnTwoValue) && valuesChanged != null)
        {
            StartCoroutine(SendOnValuesChangedCoroutine());
        }
    }

    private IEnumerator SendOnValuesChangedCoroutine()
    {
        // Polls once per frame until a handler is subscribed; if one already is, the event fires
        // synchronously inside StartCoroutine.
        while (valuesChanged.GetInvocationList().Length < 1)
        {
            yield return null;
        }

        valuesChanged();
    }

    public void setPickerColumnOneValue(string value)
    {
        StartCoroutine(setPickerScrollRectValue(m_pickerColumnOneScrollRect, value, 1));
    }

    public void setPickerColumnTwoValue(string value)
    {
        StartCoroutine(setPickerScrollRectValue(m_pickerColumnTwoScrollRect, value, 2));
    }

    private IEnumerator setPickerScrollRectValue(PickerScrollRect pRect, string value, int index)
    {
        // Waits frame by frame until the column exists, has items and contains the value, so a
        // caller may request a value before the column's items are added.
        while (pRect == null || pRect.ItemCount == 0 || !pRect.HasItem(value))
        {
            yield return null;
        }

        // Only a successful scroll marks this column as set, and IsInitialized needs both columns
        // set.
        if (pRect.ScrollTo(value, true))
        {
            if (index == 1)
            {
                oneSet = true;
            }

            if (index == 2)
            {
                twoSet = true;
            }
        }
        else
        {
            Debug.LogError("Picker scroll rect did not contain value: " + value);
        }
    }

    public void SetColumnOneToLeft()
    {
        // Reorders the two columns among their siblings, with column one first and column two
        // last.
        m_pickerColumnOneScrollRect.transform.SetAsFirstSibling();
        m_pickerColumnTwoScrollRect.transform.SetAsLastSibling();
    }

    public void SetColumnTwoToRight()
    {
        // Reverses the order from SetColumnOneToLeft, putting column two first and column one
        // last.
        m_pickerColumnTwoScrollRect.transform.SetAsFirstSibling();
        m_pickerColumnOneScrollRect.transform.SetAsLastSibling();
    }

    public string GetColumnOneGameObjectName()
    {
        return m_pickerColumnOneScrollRect.gameObject.name;
    }

    public string GetColumnTwoGameObjectName()
    {
        return m_pickerColumnTwoScrollRect.gameObject.name;
    }

    public void PlayOpenAnimation()
    {
    }

    public void PlayCloseAnimation()
    {
    }
}
