using UnityEngine;

/// <summary>
/// Base of the animated parent-dashboard buttons (toggles, drop-down drawers): drives the button's
/// Animator through triggers whose names match its states.
/// </summary>
public class ButtonAnimatorController : MonoBehaviour
{
    [SerializeField]
    protected Animator m_animator;

    /// <summary>
    /// Fires the trigger; without animation the Animator jumps straight to the end of the state
    /// of that name.
    /// </summary>
    protected void SetTrigger(Animator animator, string trigger, bool animate = true)
    {
        if (animator == null)
        {
            Debug.LogError("Animator not set on ButtonAnimatorController for gameObject " + gameObject.name);
            return;
        }

        if (animate)
        {
            animator.SetTrigger(trigger);
        }
        else
        {
            animator.Play(Animator.StringToHash(trigger), 0, 1f);
        }
    }

    public void SetMainAnimTrigger(string trigger)
    {
        SetTrigger(m_animator, trigger);
    }

    public virtual void OnClicked()
    {
    }
}
