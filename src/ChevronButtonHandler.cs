/*
 * Expand/collapse toggle: parameters name a child container and a chevron under this button, and
 * each click flips the expanded state, showing or hiding the container and turning the chevron.
 * The click override replaces the inherited one, so the tap sound, popup and scene settings read
 * by the base class are not used on click.
 */
using UnityEngine;

[ButtonHandlerClass("ChevronButton")]
public class ChevronButtonHandler : ButtonWithParametersHandler {
    public const string CONTAINER_PARAM_KEY = "root_container";
    public const string CHEVRON_PARAM_KEY   = "chevron";
    
    private GameObject  m_container;
    private Transform   m_chevron;
    /// <summary>
    /// Starts collapsed, so the first click expands.
    /// </summary>
    private bool        m_isExpanded = false;

    public override void HandleParameters(System.Collections.Generic.Dictionary<string, string> dynamic_parameters) {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null) {
            if(dynamic_parameters.ContainsKey(CONTAINER_PARAM_KEY)) {
                // The path is resolved relative to this button's transform; an unknown path leaves
                // the container null and clicks then only turn the chevron.
                Transform container = transform.Find(dynamic_parameters[CONTAINER_PARAM_KEY]);
                m_container = container != null ? container.gameObject : null;
                
                if(m_container == null) {
                    Debug.LogError("No container was provided for the objects to be expanded when chevron is clicked. No action will be performed on button tap.");
                }
            }

            if(dynamic_parameters.ContainsKey(CHEVRON_PARAM_KEY)) {
                m_chevron = transform.Find(dynamic_parameters[CHEVRON_PARAM_KEY]);

                if(m_chevron == null) {
                    Debug.LogError("No container provided for chevron. Chevron will not rotate when clicked.");
                }
            }
        }
    }

    public override void OnButtonClicked(GameObject sender) {
        m_isExpanded = !m_isExpanded;
        if (m_chevron != null)
            m_chevron.eulerAngles = !m_isExpanded ? new Vector3(0, 0, 0) : new Vector3(0, 0, -90);

        if (m_container != null)
            m_container.SetActive(m_isExpanded);
    }
}
