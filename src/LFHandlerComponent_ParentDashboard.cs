using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

public class LFHandlerComponent_ParentDashboard : LFHandlerComponent
{
    /// <summary>
    /// Mono awake.
    /// </summary>
    protected override void Awake()
    {
        // set this component as observer of parent dashboard namespace
        TranslationManager.instance.AddObserver_parent_dashboard(this);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy()
    {
        // remove this component as observer of parent dashboard namespace
        TranslationManager.instance.RemoveObserver_parent_dashboard(this);
    }
}
